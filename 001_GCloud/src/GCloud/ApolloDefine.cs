namespace GCloud
{
    /// <summary>
    /// qcloud 渠道类型
    /// </summary>
    public enum ChannelType
    {
        /// <summary>
        /// Values are set by hand and 4 names no channel. An unset value reads as None.
        /// </summary>
        None = 0,
        Wechat = 1,
        QQ = 2,
        WTLogin = 3,
        Guest = 5,
        AutoLogin = 6,
        QQByQR = 7,
        WechatByQR = 8
    }

    /// <summary>
    /// None is 0, so an unset value names no client.
    /// </summary>
    public enum ClientType
    {
		None = 0,
        Android = 1,
        IOS = 2,
        PC = 3
    }

	/// <summary>
	/// 加密方法
	/// </summary>
	public enum EncryptMethod
	{
		/// <summary>
		/// 不加密
		/// </summary>
		None = 0x00,
		/// <summary>
		/// TEA
		/// </summary>
		Tea = 0x01,
		/// <summary>
		/// QQ加密外加TEA
		/// </summary>
		QQ = 0x02,
		/// <summary>
		/// AES
		/// </summary>
		Aes = 0x03,
        /// <summary>
        /// AES2
        /// </summary>
        Aes2 = 0x04,
	}

	/// <summary>
	/// Values are implicit, None 0 to EncDH 4, so reordering members changes them.
	/// </summary>
	public enum KeyMaking
	{
		None,           // No key making
		Auth,           // By authturn
		Server,         // By server to specified placed
		RawDH,          // By DH diffie_hellman
		EncDH,          // By DH's encrypted
	}
	
	/// <summary>
	/// 网络连接事件
	/// </summary>
	/// <param name="result">连接情况</param>
	/// <param name="loginInfo">连接信息</param>
	public delegate void ConnectEventHandler(Result result, ConnectedInfo loginInfo);

	/// <summary>
	/// 网络断开事件
	/// </summary>
	/// <param name="result">网络连接状态</param>
	public delegate void DisconnectEventHandler(Result result);

	/// <summary>
	/// 连接服务器失败
	/// </summary>
	/// <param name="result">错误原因</param>
	public delegate void ConnectorErrorEventHandler(Result result);


    /// <summary>
    /// IPayService.Action reports through this, passing the result and an action buffer.
    /// </summary>
    public delegate void ActionDelegate(Result result, ActionBufferBase action);
}
