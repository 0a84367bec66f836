/*
 * Converts comma-separated text to int arrays, Vector3 and Quaternion, and converts int and short
 * values to and from byte arrays with the most significant byte first. The string parsers do not
 * throw on unparsable parts: each part that fails to parse, or is missing, becomes zero.
 * IntToBytes and BytesToInt are inverses, and so are ShortToBytes and BytesToShort. The StringAry
 * and StringList overloads are instance methods, so callers need a TypeConvert object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia 
{
    public class TypeConvert
    {
        public static int[] StringConvertInt(string value)
        {
            string[] arys = value.Split(',');
            int[] valueAry = new int[arys.Length];
            for (int i = 0; i < valueAry.Length; i++)
            {
                // A failed parse writes 0, so "1,x,3" gives {1,0,3} and an empty string gives {0}.
                int.TryParse(arys[i], out valueAry[i]);
            }
            return valueAry;
        }      

        public static Vector3 StringConvertVector3(string value)
        {
            string[] arys = value.Split(',');
            Vector3 result = Vector3.zero;
            // Parts beyond the third are ignored and missing parts stay 0, so "1,2" gives (1,2,0).
            float.TryParse(arys.Length > 0 ? arys[0] : "", out result.x);
            float.TryParse(arys.Length > 1 ? arys[1] : "", out result.y);
            float.TryParse(arys.Length > 2 ? arys[2] : "", out result.z);
            return result;
        }

        public static string Vector3ConvertString(Vector3 value)
        {
            return value.x + "," + value.y + "," + value.z;
        }


        public static Quaternion StringConvertQuaternion(string value)
        {
            string[] arys = value.Split(',');
            // default(Quaternion) is all zeros, not identity, so a string with fewer than four
            // parts leaves w at 0.
            Quaternion result = default(Quaternion);
            float.TryParse(arys.Length > 0 ? arys[0] : "", out result.x);
            float.TryParse(arys.Length > 1 ? arys[1] : "", out result.y);
            float.TryParse(arys.Length > 2 ? arys[2] : "", out result.z);
            float.TryParse(arys.Length > 3 ? arys[3] : "", out result.w);
            return result;
        }

        public static string QuaternionConvertString(Quaternion value)
        {
            return value.x + "," + value.y + "," + value.z + "," + value.w;
        }


        // 将int类型值转换为字节数组 
        public static byte[] IntToBytes(int value)
        {
            // The most significant byte comes first: 258 becomes {0,0,1,2}.
            return new byte[] {     (byte)((value >> 24) & 0xFF) ,
                                    (byte)((value >> 16) & 0xFF) ,
                                    (byte)((value >> 8) & 0xFF),
                                    (byte)((value >> 0) & 0xFF)
            };  
        }

        //2个字节
        public static byte[] ShortToBytes(short value)
        {
            return new byte[] { (byte)((value >> 8) & 0xFF),
                                (byte)((value >> 0) & 0xFF),
                                };
        }
        //2个字节
        public static short BytesToShort(byte[] values)
        {
            // values[0] is read as the high byte, so {1,2} gives 258. Negative shorts round-trip
            // through ShortToBytes because the cast keeps the low 16 bits.
            return (short)(values[1] << 0 | values[0] << 8);
        }
        //4个字节
        public static int BytesToInt(byte[] values)
        {
            // The high byte comes first, matching IntToBytes. For example, {0,0,1,2} gives 258.
            return BytesToInt(values, 0);
        }




        public static short BytesToShort(byte[] values, int offer)
        {
            // offer is the index of the first (high) byte, and the array needs at least offer + 2
            // elements.
            return (short)(values[1 + offer] << 0 | values[0 + offer] << 8);
        }
        public static int BytesToInt(byte[] values,int offer)
        {
            // Reads four bytes starting at offer, high byte first, and the array needs at least
            // offer + 4 elements.
            return values[3+offer] << 0 | values[2 + offer] << 8 | values[1 + offer] << 16 | values[0 + offer] << 24;
        }

        public string[] StringAry(string a)
        {
            return new string[] { a};
        }
        public string[] StringAry(string a,string b)
        {
            return new string[] { a ,b };
        }
        public string[] StringAry(string a, string b,string c)
        {
            return new string[] { a, b,c };
        }
        public string[] StringAry(string a, string b, string c,string d)
        {
            return new string[] { a, b, c,d };
        }

        public List<string> StringList(string a)
        {
            List<string> names = new List<string>();
            names.Add(a);
            return names;
        }
        public List<string> StringList(string a,string b)
        {
            List<string> names = new List<string>();
            names.Add(a);
            names.Add(b);
            return names;
        }
        public List<string> StringList(string a, string b,string c)
        {
            List<string> names = new List<string>();
            names.Add(a);
            names.Add(b);
            names.Add(c);
            return names;
        }
        public List<string> StringList(string a, string b, string c,string d)
        {
            List<string> names = new List<string>();
            names.Add(a);
            names.Add(b);
            names.Add(c);
            names.Add(d);
            return names;
        }
    }
}
