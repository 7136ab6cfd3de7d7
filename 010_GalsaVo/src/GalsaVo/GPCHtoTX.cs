/*
 * Pairs a progress status of the same type as DWTCommandStatus with its own TypeOfGPCHtoTXResult.
 * It starts as IDLE with RM_DISSCONNECT, and both values are settable.
 */
namespace GalsaVo
{
    public class GPCHtoTX
    {
        private TypeOfDWTCommandStatus _Status;
        private TypeOfGPCHtoTXResult _Result;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GPCHtoTX()
        {
            _Status = TypeOfDWTCommandStatus.IDLE;
            _Result = TypeOfGPCHtoTXResult.RM_DISSCONNECT;
        }

        public TypeOfDWTCommandStatus Status
        {
            set { _Status = value; }
            get { return _Status; }
        }

        public TypeOfGPCHtoTXResult Result
        {
            set { _Result = value; }
            get { return _Result; }
        }
    }
}
