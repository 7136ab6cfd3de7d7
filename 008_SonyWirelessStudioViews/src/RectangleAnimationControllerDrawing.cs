/*
 * Reduces sampled drawing data to coarse integer points. PointSet keeps only the lowest and
 * highest rounded Y seen for one pixel position, with -1 marking an unused slot. It is filled with
 * Set, read through FromY and ToY, and cleared with Empty. DrawingPointSet collects polyline
 * points and drops the middle points of horizontal runs.
 */
using System.Windows;
using System.Windows.Interop;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Views
{
    // フレーム整理後に粗い数値の点リストになるよう整理するため

    // 上下2つの折れ線と左右2本（一方は消えることも）のところまでで構成
    // ピクセルごとの整理なのでYを記憶することに
    public class PointSet
    {
        public PointSet()
        {
            _Y0 = -1;
            _Y1 = -1;
        }

        /// <summary>
        /// y is rounded half up, so 2.4 gives 2 and 2.5 gives 3. Only values below -0.5 round to a
        /// negative number and are ignored, which keeps -1 free as the empty marker.
        /// </summary>
        public void Set(double y)
        {
            // 整数化（いったん四捨五入）
            int yi = (int)(y + 0.5);
            // 負の値は取らない
            if (yi < 0)
            {
                return;
            }
            // (0 or 1)とyが同じならサンプル不要
            if (yi == _Y0 || yi == _Y1)
            {
                return;
            }
            // Once both slots are filled, only values outside FromY..ToY widen the range. For
            // example, after 5 and then 3 the slots hold 3 and 5; a following 4 is ignored, and 7
            // makes ToY 7.
            if (-1 == _Y0)
            {
                // 第0要素に空きがあれば追加
                _Y0 = yi;
            }
            else if (-1 == _Y1)
            {
                // 第1要素に空きがあれば追加
                _Y1 = yi;
                // 第0要素が小さい値になるよう入れ替え
                if (_Y0 > _Y1)
                {
                    _Y1 = _Y0;
                    _Y0 = yi;
                }
            }
            else if (yi < _Y0)
            {
                // 両方埋まっていたら範囲の外側にある値で書き換え
                _Y0 = yi;
            }
            else if (yi > _Y1)
            {
                _Y1 = yi;
            }
        }

        /// <summary>
        /// With only one value set, FromY holds it while ToY is still -1, and that counts as
        /// non-empty.
        /// </summary>
        public bool IsEmpty()
        {
            if (-1 == _Y0 && -1 == _Y1)
            {
                return true;
            }
            return false;
        }

        public void Empty()
        {
            _Y0 = -1;
            _Y1 = -1;
        }

        public int FromY { get { return _Y0; } }
        public int ToY { get { return _Y1; } }
        private int _Y0;
        private int _Y1;
    }

    // 折れ線データを保持するクラス
    public class DrawingPointSet
    {
        public DrawingPointSet(bool bVLine)
        {
            VLine = bVLine;
            Points = new List<Point>();
        }

        // 不要な点は追加しないようにしながら追加
        public void Add(int x, int y)
        {
            // When the last two points lie on one horizontal line, a new point with the same Y but
            // a different X replaces the last point, so a straight run keeps only its two ends.
            // For example, (0,5) and (1,5) followed by Add(2,5) leaves (0,5) and (2,5).
            if (Points.Count >= 2)
            {
                // 末尾2点とこれから加える点が水平に並ぶようであれば
                // 末尾の点は不要
                int n = Points.Count - 1;
                if (x != Points[n].X) // 末尾の点とXが異なり
                {
                    if (y == Points[n].Y) // 末尾の点とYが等しく
                    {
                        if (Points[n].X != Points[n - 1].X) // 末尾2点のXが異なり
                        {
                            if (Points[n].Y == Points[n - 1].Y) // 末尾2点のYが等しければ
                            {
                                // 末尾の点を削除し、新しい点で置き換える
                                Points.RemoveAt(n);
                            }
                        }
                    }
                }
            }

            Point point = new Point(x, y);
            Points.Add(point);
        }

        /// <summary>
        /// Head and Tail index the list directly, so they throw if no point has been added yet.
        /// </summary>
        public Point Head
        {
            get { return Points[0]; }
        }

        public Point Tail
        {
            get { return Points[Points.Count - 1]; }
        }

        public bool VLine { get; set; }
        public List<Point> Points { get; }
    }
}
