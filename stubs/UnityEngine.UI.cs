// Stand-in for the engine's UI components (UnityEngine.UI): an image that can be hidden and a text. Nothing is drawn.
namespace UnityEngine.UI
{
	public sealed class Image : Behaviour
	{
	}

	public sealed class Text : Behaviour
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
	}
}
