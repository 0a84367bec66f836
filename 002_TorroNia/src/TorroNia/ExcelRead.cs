using System.Collections.Generic;
using UnityEngine;


namespace TorroNia
{
    public class ExcelRead : IExcelTool
    {
        void IExcelTool.ParseExcel<T>(string assetName, IDictionary<int, T> configDic)
        {
        }
    }
}
