/*
 * Opens the native share sheet through VoxelBusters NativePlugins with the given text and a
 * screenshot image, positioned at the last touch point.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public class ShareManager : Singleton<ShareManager>
{
	public void Share(string text, string url, Texture2D screenShot)
	{
		ShareSheet shareSheet = new ShareSheet();
		shareSheet.Text = text;
		shareSheet.AttachImage(screenShot);

		NPBinding.UI.SetPopoverPointAtLastTouchPosition();

		shareSheet.URL = null;
		NPBinding.Sharing.ShowView(shareSheet, this.FinishedSharing);
	}

	void FinishedSharing(eShareResult _result)
	{

	}
}
