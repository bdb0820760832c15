/*
 * Exposes one public method per fence part and per dune, and each method shows or hides its
 * referenced object with SetActive. Other components or editor events can use them to set up a
 * reused ground section, and the show-or-hide flag defaults to true.
 */
using UnityEngine;

public class RepeatingBaseGroundController : MonoBehaviour
{
    public GameObject longFenceLeftPart1, longFenceLeftPart2, longFenceLeftPart3, longFenceLeftPart4, longFenceRightPart1, longFenceRightPart2, longFenceRightPart3, longFenceRightPart4;
    public GameObject duneLeft, duneRight;

    /// <summary>
    /// The default parameter means a call with no argument shows the part; passing false hides it.
    /// </summary>
    public void ShowLongFenceLeftPart1(bool isShowing = true)
    {
        longFenceLeftPart1.SetActive(isShowing);
    }

    public void ShowLongFenceLeftPart2(bool isShowing = true)
    {
        longFenceLeftPart2.SetActive(isShowing);
    }

    public void ShowLongFenceLeftPart3(bool isShowing = true)
    {
        longFenceLeftPart3.SetActive(isShowing);
    }

    public void ShowLongFenceLeftPart4(bool isShowing = true)
    {
        longFenceLeftPart4.SetActive(isShowing);
    }

    public void ShowLongFenceRightPart1(bool isShowing = true)
    {
        longFenceRightPart4.SetActive(isShowing);
    }

    public void ShowLongFenceRightPart2(bool isShowing = true)
    {
        longFenceRightPart3.SetActive(isShowing);
    }

    public void ShowLongFenceRightPart3(bool isShowing = true)
    {
        longFenceRightPart2.SetActive(isShowing);
    }

    public void ShowLongFenceRightPart4(bool isShowing = true)
    {
        longFenceRightPart1.SetActive(isShowing);
    }

    public void ShowDuneLeft(bool isShowing = true)
    {
        duneLeft.SetActive(isShowing);
    }

    public void ShowDuneRight(bool isShowing = true)
    {
        duneRight.SetActive(isShowing);
    }
}
