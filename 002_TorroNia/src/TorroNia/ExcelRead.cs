using System.Collections.Generic;
using UnityEngine;
using TorroNia.Example;


namespace TorroNia
{
    public class ExcelRead : IExcelTool
    {
        void IExcelTool.ParseExcel<T>(string assetName, IDictionary<int, T> configDic)
        {
        }
    }
}
