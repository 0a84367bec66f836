using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace TorroNia
{
    /// <summary>
    /// Regular expression string validation class
    /// </summary>
    public class RegexTool
    {
       
        public static Dictionary<ERegexVerify,string> dic = new Dictionary<ERegexVerify, string>();

        static RegexTool()
        {
            dic.Add(ERegexVerify.IP, @"^\d+\.\d+\.\d+\.\d+$");
            dic.Add(ERegexVerify.QQ, @"^[1-9][0-9]{4,}$");
            dic.Add(ERegexVerify.ChinaPostalCode, @"^[1-9]\d{5}$");
            dic.Add(ERegexVerify.Iphone, @"^(13[0-9]|14[5|7]|15[0|1|2|3|5|6|7|8|9]|18[0|1|2|3|5|6|7|8|9])\d{8}$");
            dic.Add(ERegexVerify.InternetURL, @"^[a-zA-z]+://[^\s]*$");
            dic.Add(ERegexVerify.Email, @"^\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");
            dic.Add(ERegexVerify.ChinaIdentity, @"^(\d{15}|\d{18})$");
            dic.Add(ERegexVerify.Number, @"^[0-9]*$");
            dic.Add(ERegexVerify.Letter24, @"^[A-Za-z]+$");

        }

        /// <summary>
        /// 验证是否正确
        /// </summary>
        public static bool IsVerify(ERegexVerify type, string value)
        {
            return Regex.IsMatch(value, dic[type]);
        }
        /// <summary>
        /// Determine whether a string is A-Z Or a~Z
        /// </summary>
        public static bool IsChar(string value)
        {
            return Regex.IsMatch(value, @"^[A-Za-z]+$");
        }

        /// <summary>
        /// Determine whether a string is of type number
        /// </summary>
        public static bool IsNumeric(string value)
        {
            return Regex.IsMatch(value, @"^[+-]?(?=[.]?\d)\d*[.]?\d*$");
        }

        /// <summary>
        /// Determine whether the string is of type int
        /// </summary>
        public static bool IsNumericInteger(string value)
        {
            return Regex.IsMatch(value, @"^\d+$");
        }

        /// <summary>
        /// Determines whether the string decimal
        /// </summary>
        public static bool IsNumericDecimal(string value)
        {
            return Regex.IsMatch(value, @"^\d+\.\d+$");
        }

        /// <summary>
        /// Determines whether the string for decimal type float
        /// </summary>
        public static bool IsNumericFloat(string value)
        {
            return Regex.IsMatch(value, @"^\d+\.*\d*[fF]$");
        }

        /// <summary>
        /// Determines whether the string for decimal double
        /// </summary>
        public static bool IsNumericDouble(string value)
        {
            return Regex.IsMatch(value, @"^\d+\.*\d*[dD]$");
        }
        /// <summary>
        /// Determines whether the digit string specified length
        /// </summary>
        public static bool IsNumberCount(string value, int count)
        {
            return Regex.IsMatch(value, @"^\d{" + count + "}$");
        }
        /// <summary>
        /// Determine whether a string is a Chinese character
        /// </summary>
        public static bool IsChineseChar(string value)
        {
            return Regex.IsMatch(value, @"^[\u4e00-\u9fa5]{0,}$");
        }

        /// <summary>
        /// Determine whether a string contains English, Numbers
        /// </summary>
        public static bool IsEnglishNumber(string value)
        {
            return Regex.IsMatch(value, @"^[A-Za-z0-9]+$");
        }
        

        public enum ERegexVerify
        {
            IP,
            QQ,
            ChinaPostalCode,
            InternetURL,//互联网
            Iphone,
            Email,
            ChinaIdentity,//身份证
            Number,
            Letter24
        }
    }

    
}
