/*
 * Extends WseDevice with type BC and three status objects, one common and one per slot. Each is
 * created in the constructor, so none is null until a setter replaces it.
 */
namespace GalsaVo
{
    public class WseDeviceBC : WseDevice
    {
        private BCCommonStatus _commonStatus;
        private BCSlotStatus _statusSlot1;
        private BCSlotStatus _statusSlot2;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WseDeviceBC()
            : base(TypeOfDevice.BC)
        {
            _commonStatus = new BCCommonStatus();
            _statusSlot1 = new BCSlotStatus();
            _statusSlot2 = new BCSlotStatus();
        }

        /// <summary>
        /// BC共通部ステータス
        /// </summary>
        public BCCommonStatus CommonStatus
        {
            set { _commonStatus = value; }
            get { return _commonStatus; }
        }

        /// <summary>
        /// スロット1ステータス
        /// </summary>
        public BCSlotStatus StatusSlot1
        {
            // The setter swaps the whole object, so code that still holds the previous
            // BCSlotStatus keeps working on that old instance.
            set { _statusSlot1 = value; }
            get { return _statusSlot1; }
        }

        /// <summary>
        /// スロット2ステータス
        /// </summary>
        public BCSlotStatus StatusSlot2
        {
            set { _statusSlot2 = value; }
            get { return _statusSlot2; }
        }
    }
}
