// Stand-in for Prime31's Google Play Game Services plug-in: GPGToastPlacement, where the service
// shows its pop-up toasts.
namespace Prime31
{
	public enum GPGToastPlacement
	{
		Top,
		Bottom,
		Center
	}
}
