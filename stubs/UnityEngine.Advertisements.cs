// Stand-in for the ad service (UnityEngine.Advertisements): showing an ad only prints that it was asked for.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static void Show()
		{
			EngineHost.Print("ads: show");
		}
	}
}
