/*
 * Pairs a command's progress state with its result code. A new object starts as IDLE with result
 * RM_DISSCONNECT, and both values can be overwritten at any time by the code that tracks the
 * command.
 */
namespace GalsaVo
{
    /// <summary>
    /// WSE Device Driver's CommandState
    /// </summary>
    public class DWTCommandStatus
    {
        private TypeOfDWTCommandStatus _Status;
        private TypeOfDWTCommandResult _Result;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DWTCommandStatus()
        {
            _Status = TypeOfDWTCommandStatus.IDLE;
            _Result = TypeOfDWTCommandResult.RM_DISSCONNECT;
        }

        public TypeOfDWTCommandStatus Status
        {
            set { _Status = value; }
            get { return _Status; }
        }

        public TypeOfDWTCommandResult Result
        {
            set { _Result = value; }
            get { return _Result; }
        }
    }
}
