/*
 * Reads and writes plain-text files in which each line holds a public field name, a separator and
 * a value. WriteAnalyzeTxt emits one such line per public instance field of an object. AnalyzeTxt
 * builds a new T and reads that format back, setting only the int, short, float, double and string
 * fields whose names match a line.
 */
using UnityEngine;
using System.Text;
using System;
using System.IO;
using System.Reflection;

namespace TorroNia
{
    public static class RefLineToObjectTool
    {
        /// <summary>
        /// 分析文本数据到相应type当中
        /// </summary>
        public static T AnalyzeTxt<T>(string text,char fuhao=':') where T:new()
        {
            T t = new T();
            Type type = typeof(T);
            FieldInfo[] infos = type.GetFields(BindingFlags.Public | BindingFlags.Instance); //获取所有的public 属性
            // Both CRLF and LF line breaks are accepted; an empty line matches no field.
            string[] arryText = text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);

            foreach (var line in arryText)
            {
                // Split at the first separator only, so a value may hold the separator itself.
                string[] item = line.Split(new char[] { fuhao }, 2);

                for (int i = 0; i < infos.Length; i++)
                {
                    // Names match without regard to case, and a key repeated on a later line
                    // overwrites the earlier value.
                    if (item[0].Equals(infos[i].Name, StringComparison.OrdinalIgnoreCase))
                    {
                        var temp = infos[i];
                        // The test uses the CLR type name, e.g. Single for float and Int32 for
                        // int; fields of any other type keep their default.
                        string tType = temp.FieldType.Name;
                        string fieldName = temp.Name;

                        //赋值的必须进行转义否则报错;
                        string tValue = item[1];

                        if (tType == "Float" || tType == "Single")
                        {
                            infos[i].SetValue(t, Convert.ToSingle(tValue));
                        }
                        if (tType == "Int32" || tType == "Int" || tType == "Int16")
                        {
                            // ChangeType converts to the field's own type, so this one branch
                            // fills both Int32 and Int16 fields.
                            infos[i].SetValue(t, Convert.ChangeType(tValue, temp.FieldType));
                        }
                        if (tType == "Double")
                        {
                            infos[i].SetValue(t, Convert.ToDouble(tValue));
                        }
                        if (tType == "String" || tType == "string")
                        {
                            infos[i].SetValue(t, tValue);
                        }
                    }

                }
            }

            return t;
        }



        public static void WriteAnalyzeTxt<T>(string path, T t,char fuhao = ':') where T : new()
        {

            FieldInfo[] infos = t.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance); //获取所有的public 属性
            StringBuilder content = new StringBuilder();

            foreach (var item in infos)
            {

                // A null field value yields an empty value after the separator.
                string value = item.GetValue(t)?.ToString();
                string key = item.Name;
                content.Append($"{key}{fuhao}{value}\r\n");
            }
            string str = content.ToString();
            // An existing file is replaced whole; otherwise its directory is created if missing
            // and the text is written as UTF-8.
            if (File.Exists(path))
            {
                //写入文本
                File.WriteAllText(path, str);
            }
            else
            {
                #region  创建文件
                //获取文件路径
                string fileDir = Path.GetDirectoryName(path);
                //如果文件路径不存在  创建一个文件夹
                if (!Directory.Exists(fileDir))
                {
                    Directory.CreateDirectory(fileDir);
                }
                //创建这个文件并获取到Fliestream
                FileStream fileStream = File.Create(path);
                #endregion

                #region 写入文本
                fileStream.Write(Encoding.UTF8.GetBytes(str), 0, Encoding.UTF8.GetByteCount(str));//把字符串转化成字节数组然后写入；
                fileStream.Close();

                #endregion

            }


        }



    }

}
