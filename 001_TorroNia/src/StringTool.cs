/*
 * Static string helpers: a chat-length counter, an integer-to-Chinese-numeral converter, money and
 * byte-size formatting, numeric and boolean checks, whitespace splitting, key-value line lookup
 * and cutting around a marker. The helpers are independent of one another, except that
 * NumberToChinese calls itself on the digits after the first.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Text;
using System;

namespace TorroNia
{
    public class StringTool
    {
        public static bool IsBoolean(string str)
        {
            return str.Equals("true", StringComparison.OrdinalIgnoreCase)|| str.Equals("false", StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// 计算聊天字符串长度
        /// </summary>
        public static int CheckChatWordLength(string s)
        {
            if (string.IsNullOrEmpty(s)) { return 0; }
            int wordLength = 0;


            // The range 一 to 龥 (U+4E00 to U+9FA5) covers the common CJK ideographs; each counts 2
            // because UTF-16 uses two bytes for it, and every other character counts 1 through
            // ASCII, which turns a non-ASCII character into a single '?'. Example: "ab中文" gives 2
            // + 4 = 6.
            string pattern = @"[一-龥]+";//匹配中文  
            MatchCollection mc = Regex.Matches(s, pattern);
            string res = string.Empty;
            foreach (var item in mc)
            {
                res += item.ToString();//将中文字符分离出来  
            }
            byte[] bs = Encoding.Unicode.GetBytes(res);//获取中文字符的数据，若包含数字英文不会分离计算  
            wordLength += bs.Length;

            //分离数字和英文  
            res = string.Empty;
            pattern = @"[^一-龥]+";//匹配非中文  
            foreach (var item in Regex.Matches(s, pattern))
            {
                res += item.ToString();//分离数字英文，将中文字符Trim掉  
            }
            bs = Encoding.ASCII.GetBytes(res);//获取非中文字符的数据，若包含数字英文不会分离计算  
            wordLength += bs.Length;

            return wordLength;
        }


        /// <summary>
        /// 数字转中文
        /// </summary>
        public static string NumberToChinese(int number)
        {
            string result = string.Empty;

            var strNumber = number.ToString();

            switch (strNumber.Substring(0, 1))
            {
                case "0": result = "零"; break;
                case "1": result = "一"; break;
                case "2": result = "二"; break;
                case "3": result = "三"; break;
                case "4": result = "四"; break;
                case "5": result = "五"; break;
                case "6": result = "六"; break;
                case "7": result = "七"; break;
                case "8": result = "八"; break;
                case "9": result = "九"; break;
                default: result = "零"; break;
            }

            if (strNumber.Length > 1)
            {
                // Units follow the digit count: 2 gives 十, 3 百, 4 千, 5 万, while 6 and 7 reuse 十
                // and 百 and get their 万 added below.
                switch (strNumber.Length)
                {
                    case 2:
                    case 6: result += "十"; break;
                    case 3:
                    case 7: result += "百"; break;
                    case 4: result += "千"; break;
                    case 5: result += "万"; break;

                }

                // The rest is converted recursively. Examples: 105 gives 一百, then rest "05" is 5
                // with a leading 0, so 一百零五; 120000 gives 一十, and rest 20000 brings its own 万, so
                // 一十二万; 100000 gives 一十 plus 万, and rest 0 adds nothing, so 一十万.
                string rest = strNumber.Substring(1, strNumber.Length - 1);
                int restNumber = int.Parse(rest);
                // Six and seven digits: when the rest has no 万 place of its own, the 万 follows here.
                if ((strNumber.Length == 6 || strNumber.Length == 7) && restNumber < 10000) result += "万";
                // A rest of 0 adds nothing; a rest that begins with 0 gets one 零 before it.
                if (restNumber > 0)
                {
                    result += (rest[0] == '0' ? "零" : "") + NumberToChinese(restNumber);
                }
            }

            return result;
        }
        /// <summary>
        /// 格式化成钱数
        /// </summary>
        public static string FormatCopper(string num)
        {
            // The text must parse as an int; it is then widened to double for the overload below.
            return FormatCopper(Convert.ToInt32(num));
        }
        /// <summary>
        /// 格式化成钱数
        /// </summary>
        public static string FormatCopper(double num)
        {
            double wan = 10000;
            if (num >= wan)
            {
                // Amounts of 10000 or more are truncated to whole 万, so 25999 gives "2万"; smaller
                // amounts are printed as they are.
                return (int)(num / wan) + "万";
            }
            return num.ToString();
        }


        /// <summary>
        /// 转换容量大小
        /// </summary>
        public static string ConvertBytes(long bytes)
        {
            string size = string.Empty;
            // Each tier divides by 1024 per step and prints two decimals: 1536 gives "1.50 KB" and
            // 512 gives "512.00 B"; 1024 * 1048576 is 1 GiB and still fits in an int.
            if (bytes < 1024)
            {
                size = bytes.ToString("F2") + " B";
            }
            else if (bytes >= 1024 && bytes < 1048576)
            {
                size = (bytes / 1024.0d).ToString("F2") + " KB";
            }
            else if (bytes >= 1048576 && bytes < 1024 * 1048576)
            {
                size = (bytes / 1024.0f / 1024.0f).ToString("F2") + " MB";
            }
            else if (bytes >= 1024 * 1048576)
            {
                size = (bytes / 1024.0f / 1024.0f / 1024.0f).ToString("F2") + " GB";
            }
            return size;
        }

        /// <summary> 
        /// 判断是否为数字值
        /// </summary> 
        public static bool IsNumeric(string value)
        {
            // The lookahead requires a digit, possibly after one dot, so "+.5" and "5." pass while
            // ".", "+" and an empty string fail.
            return Regex.IsMatch(value, @"^[+-]?(?=[.]?\d)\d*[.]?\d*$");
        }

        public static string[] SplitSpacing(string line)
        {
            // Leading whitespace yields an empty first element, since Regex.Split keeps the empty
            // text before the first match.
            return Regex.Split(line, @"\s+", RegexOptions.IgnoreCase);
        }
        /// <summary>
        /// 单个内容数据
        /// </summary>
        /// <param name="left">index</param>
        /// <param name="lines">每行数据</param>
        /// <param name="fuhao">标识符号</param>
        public static string LineByKeyPair(string left, string[] lines,char fuhao='=')
        {
            for (int i = 0; i < lines.Length; i++)
            {
                var item = lines[i];
                // The key must be followed by the separator, so "key" does not match "keys=1".
                if (item.StartsWith(left.TrimEnd(fuhao) + fuhao))
                {
                    // Only the text between the first and second separator is returned, so "a=b=c"
                    // gives "b"; left may be passed with or without its trailing separator.
                    return item.Split(new char[] { fuhao })[1];
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// 截取固定字符串
        /// </summary>
        /// <param name="name">包含该字符串</param>
        public static string SubstringStart(string val, string name)
        {
            // Keeps everything up to and including the last occurrence of name, so ("a/b/c", "/")
            // gives "a/b/".
            return val.Substring(0, val.LastIndexOf(name) + name.Length);
        }
        /// <summary>
        /// 截取固定字符串
        /// </summary>
        /// <param name="name">包含该字符串</param>
        public static string SubstringEnd(string val, string name)
        {
            // Keeps what follows the last occurrence of name, so ("a/b/c", "/") gives "c".
            return val.Substring(val.LastIndexOf(name) + name.Length);
        }

       
    }
   
}
