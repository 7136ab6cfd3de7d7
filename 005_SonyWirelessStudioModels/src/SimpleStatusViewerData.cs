/*
 * Keeps the simple status viewer's scale, reading it from the IDwlNc general settings once at
 * construction. Each change made through the interface property raises PropertyChanged, writes the
 * value back to those settings and saves them.
 */
using System;
using System.ComponentModel;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// 情報系を集約するクラス
    /// </summary>
    public class SimpleStatusViewerData : ISimpleStatusViewerData, INotifyPropertyChanged
    {
        #region コンストラクタ

        public SimpleStatusViewerData(IDwlNc dwlNc)
        {
            if (dwlNc == null) throw new ArgumentNullException(nameof(dwlNc));

            // IDwlNcを取得
            this.DwlNc = dwlNc;

            // The stored int is narrowed to byte before the enum cast, so in an unchecked context
            // 258 becomes 2.
            this.SimpleControlScale = (SimpleStatusControlScale)(byte)dwlNc.General.ScaleSettingForSimpleStatusViewer;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 簡易インジケーターの倍率
        /// </summary>
        private SimpleStatusControlScale SimpleControlScale { get; set; }

        /// <summary>
        /// IDwlNc
        /// </summary>
        private IDwlNc DwlNc { get; }

        /// <summary>
        /// 簡易インジケーターの倍率
        /// </summary>
        SimpleStatusControlScale ISimpleStatusViewerData.SimpleControlScale
        {
            get { return this.SimpleControlScale; }
            set
            {
                // Assigning the current value does nothing: no event is raised and no save
                // happens.
                if (this.SimpleControlScale != value)
                {
                    this.SimpleControlScale = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.SimpleControlScale)));
                    // The setting is updated before Save so that the save persists the new scale.
                    this.DwlNc.General.ScaleSettingForSimpleStatusViewer = (int)(this.SimpleControlScale);
                    this.DwlNc.Save();
                }
            }
        }

        #endregion

        #region イベント

        /// <summary>
        /// プロパティ値が変更されたときに発生する
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
