namespace Mivalor.Factory
{
	public enum FontType
	{
		SourceSansPro_Bold,
		SourceSansPro_Light,
		SourceSansPro_Regular,
		SourceSansPro_Semibold,
		OvertheRainbow,
		Kalam_Bold
	}
}
