/*
 * Pairs a progress status of the same type as DWTCommandStatus with a TypeOfSecureKeyResult. It
 * starts as IDLE with RM_DISSCONNECT, and both values are settable.
 */
namespace GalsaVo
{
    public class SecureKeyStat
    {
        private TypeOfDWTCommandStatus _Status;
        private TypeOfSecureKeyResult _Result;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SecureKeyStat()
        {
            _Status = TypeOfDWTCommandStatus.IDLE;
            _Result = TypeOfSecureKeyResult.RM_DISSCONNECT;
        }

        public TypeOfDWTCommandStatus Status
        {
            set { _Status = value; }
            get { return _Status; }
        }

        public TypeOfSecureKeyResult Result
        {
            set { _Result = value; }
            get { return _Result; }
        }
    }
}
