// Stand-in for the GameAnalytics SDK's GA: the API entry points; nothing is sent anywhere.
public static class GA
{
	public static class API
	{
		public static GA_Design Design = new GA_Design();
		public static GA_Submit Submit = new GA_Submit();
	}
}
