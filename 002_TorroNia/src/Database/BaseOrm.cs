/*
 * Base class for data records that are read from binary and then linked to related records, with
 * helpers that parse delimited strings into Unity colors and vectors. Each converter splits its
 * input with SplitChar and converts the parts by position. LoadRelevance does nothing by default
 * and can be overridden.
 */
using System;
using System.IO;
using UnityEngine;


namespace Database
{
    //分隔符
    public class BaseOrm
    {
        public static char commaChar = ',';
        public static char uLineChar = '_';
        public int uniqueId;

        /// <summary>
        /// The default throws NotImplementedException, so each subclass that is read from binary
        /// must override this.
        /// </summary>
        public virtual void LoadBinary(BinaryReader br)
        {
            throw new NotImplementedException("LoadBinary");
        }

        //读取完毕后，需要加载关联对象
        public virtual void LoadRelevance()
        {
        }


        /// <summary>
        ///     颜色转换
        /// </summary>
        public virtual Color ConvertColor32(string value, char splitChar)
        {
            var colorStr = SplitChar(value, splitChar);
            // Needs at least three parts, and each part must fit 0 to 255. For example,
            // "255,128,0" gives alpha 255, while "255,128,0,64" gives alpha 64.
            var color = new Color32(Convert.ToByte(colorStr[0]), Convert.ToByte(colorStr[1]), Convert.ToByte(colorStr[2]),
                colorStr.Length > 3 ? Convert.ToByte(colorStr[3]) : (byte)255);
            return color;
        }

        public virtual Color ConvertColor(string value, char splitChar)
        {
            if (string.IsNullOrEmpty(value))
            {
                return Color.white;
            }

            var colorStr = SplitChar(value, splitChar);
            // Parts are read as 0-255 values and divided by 255, e.g. "255,128,0" gives red 1,
            // green about 0.502, blue 0, opaque; a fourth part such as "255,128,0,64" gives alpha.
            var color = new Color(Convert.ToSingle(colorStr[0]) / 255
                , Convert.ToSingle(colorStr[1]) / 255, Convert.ToSingle(colorStr[2]) / 255, colorStr.Length > 3 ? Convert.ToSingle(colorStr[3]) / 255 : 1f);
            return color;
        }

        public virtual Vector3 ConvertVector3(string value, char splitChar)
        {
            if (string.IsNullOrEmpty(value))
            {
                return Vector3.zero;
            }

            var temp = SplitChar(value, splitChar);
            // Needs at least three parts. Any parts after the third are ignored.
            var dt = new Vector3(Convert.ToSingle(temp[0]), Convert.ToSingle(temp[1]), Convert.ToSingle(temp[2]));
            return dt;
        }

        public virtual Vector2 ConvertVector2(string value, char splitChar)
        {
            // Needs at least two parts. For example, "1.5,2" gives (1.5, 2).
            var temp = SplitChar(value, splitChar);

            var position = new Vector2(Convert.ToSingle(temp[0]), Convert.ToSingle(temp[1]));
            return position;
        }

        /// <summary>
        ///     通用分割函数
        /// </summary>
        public virtual string[] SplitChar(string value, char splitChar, bool trimStartEnd = true)
        {
            if (trimStartEnd)
            {
                // Trimming separators from both ends drops empty parts at the edges. For example,
                // ",1,2," splits to {"1","2"}, but empty parts in the middle remain.
                value = value.Trim(splitChar);
            }

            return value.Split(splitChar);
        }
    }
}
