// Stand-in for the AdMob Android plug-in: no ad is ever loaded, ready or shown.
public static class AdMobAndroid
{
	public static void requestInterstital(string adUnitId)
	{
	}

	public static bool isInterstitalReady()
	{
		return false;
	}

	public static void displayInterstital()
	{
	}

	public static void destroyBanner()
	{
	}
}
