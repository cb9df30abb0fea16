/// <summary>
/// SDT类库版本
/// </summary>
internal class TssSdtVersion{

	/// <summary>
	/// SDT类库版本号
	/// 请不要手动修改
	/// </summary>
	private const string cs_sdt_version = "C# SDT ver: 1.8.5(2015/05/13)";
    
    public TssSdtVersion(){
    	
    }

	//获取SDT类库版本
	public static string GetSdtVersion()
	{
		// Fixed string returned as is; callers get no parsed version parts.
		return cs_sdt_version;
	}

}
