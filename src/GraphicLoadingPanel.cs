/*
 * On Start, fills the TipsText child with a random tip from GameController, prefixed with "TIP: ".
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZombDrive
{
    public class GraphicLoadingPanel : MonoBehaviour
    {
        private Text tipsText;

        void Start()
        {
            tipsText = transform.Find("TipsText").GetComponent<Text>();
            tipsText.text = "TIP: " + GameController.instance.GetRandomTipsText();
        }

    }
}
