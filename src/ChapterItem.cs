using UnityEngine;

namespace ZombDrive
{
    /// <summary>
    /// A chapter tile in the main menu slider; its button opens the garage for chapterName. A chapter
    /// the player doesn't have shows its lock.
    /// </summary>
    public class ChapterItem : MonoBehaviour
    {
        public enum ChapterType { Chapter, FreeMode }

        public string chapterName;
        public ChapterType chapterType;

        public void SetAvailable(bool isAvailable)
        {
            transform.Find("LockedImage").gameObject.SetActive(!isAvailable);
        }
    }
}
