using System.Runtime.InteropServices; // marshaling


namespace GalsaVo
{
    /// <summary>
    /// クラス "RMUCommonStatus"
    /// </summary>
    public class RMUCommonStatus
    {

        /// <summary>
        /// Name as RMU
        /// </summary>
        private string _RMU_NAME;

        /// <summary>
        /// The name starts as "", so it is not null until a caller assigns null.
        /// </summary>
        public RMUCommonStatus()
        {
            this._RMU_NAME = "";
        }

        /// <summary>
        /// public アクセス（プロパティ） "RMU_NAME" (string)
        /// </summary>
        public string RMU_NAME { get => _RMU_NAME; set => _RMU_NAME = value; }
    }
}
