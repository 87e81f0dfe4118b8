namespace NCM文件转MP3
{
    /// <summary>
    /// Only the exact string "1" counts as authorised; any other value, including null, does not.
    /// </summary>
    class JsonGetAuth
    {
        /// <summary>
        /// 授权结果，"1" 为已授权
        /// </summary>
        public string is_auth { get; set; }
    }
}
