namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// <see cref="IError"/>の機能を実装する。
    /// </summary>
    public class Error : IError
    {
        /// <summary>
        /// <see cref="Error"/>を初期化する。
        /// </summary>
        /// <param name="domain"><see cref="Error"/>の<see cref="Domain"/>プロパティの初期値。</param>
        /// <param name="code"><see cref="Error"/>の<see cref="Code"/>プロパティの初期値。</param>
        public Error(string domain, int code) : this(domain, code, null)
        {
        }

        /// <summary>
        /// <see cref="Error"/>を初期化する。
        /// </summary>
        /// <param name="domain"><see cref="Error"/>の<see cref="Domain"/>プロパティの初期値。</param>
        /// <param name="code"><see cref="Error"/>の<see cref="Code"/>プロパティの初期値。</param>
        /// <param name="additionalInfo"><see cref="Error"/>の<see cref="AdditionalInfo"/>プロパティの初期値。</param>
        public Error(string domain, int code, object additionalInfo)
        {
            // No argument is validated; a null domain or additionalInfo is stored unchanged, and
            // code is a plain int, usually cast from one of the Code enums.
            Domain = domain;
            Code = code;
            AdditionalInfo = additionalInfo;
        }

        /// <summary>
        /// ドメインを取得する。
        /// </summary>
        public string Domain { get; }

        /// <summary>
        /// エラーコードを取得する。
        /// </summary>
        public int Code { get; }

        /// <summary>
        /// 追加の情報を取得する。
        /// </summary>
        public object AdditionalInfo { get; }
    }
}
