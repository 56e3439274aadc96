// Stand-in for VoxelBusters.NativePlugins, the phone's share sheet (a device, not rebuilt): it
// says what the sheet would offer.
using System;

namespace VoxelBusters.NativePlugins
{
	public class ShareSheet
	{
		public string Text;
		internal bool screenshot;

		public void AttachScreenShot() { screenshot = true; }
	}

	public class NPBinding
	{
		public static UI UI { get; } = new UI();
		public static Sharing Sharing { get; } = new Sharing();
	}

	public class UI
	{
		/// <summary>Places a tablet's popover; a phone's sheet has none.</summary>
		public void SetPopoverPointAtLastTouchPosition() { }
	}

	public class Sharing
	{
		public void ShowView(ShareSheet sheet, Action onCompletion)
		{
			Console.WriteLine("share sheet: " + sheet.Text + (sheet.screenshot ? " [with screenshot]" : ""));
			onCompletion?.Invoke();
		}
	}
}

namespace VoxelBusters.NativePlugins.Demo
{
	// A type keeps the namespace in the compiled library, where the scripts name it.
	internal static class Namespace { }
}
