// Stand-in for the native plugins' share sheet: keeps the sheet it was asked to show and
// answers the result right away, as if the user closed it.
using System;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public enum eShareResult
    {
        CLOSED
    }

    public class ShareSheet
    {
        public string Text { get; set; }
        public string URL { get; set; }
        public Texture2D Image { get; private set; }

        public void AttachImage(Texture2D texture)
        {
            Image = texture;
        }
    }

    public static class NPBinding
    {
        public static readonly NativeUI UI = new NativeUI();
        public static readonly NativeSharing Sharing = new NativeSharing();
    }

    public class NativeUI
    {
        /// <summary>
        /// Where a tablet's popover would point; the host has no touch screen, so nothing is kept.
        /// </summary>
        public void SetPopoverPointAtLastTouchPosition()
        {
        }
    }

    public class NativeSharing
    {
        public ShareSheet LastShown { get; private set; }

        public void ShowView(ShareSheet sheet, Action<eShareResult> onCompletion)
        {
            LastShown = sheet;
            onCompletion?.Invoke(eShareResult.CLOSED);
        }
    }
}
