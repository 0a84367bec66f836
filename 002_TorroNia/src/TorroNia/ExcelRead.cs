/*
 * Fills configDic from the sheet's data rows keyed by column-0 id, and a later row replaces an
 * earlier one with the same id.
 */
using System.Collections.Generic;
using UnityEngine;


namespace TorroNia
{
    public class ExcelRead : IExcelTool
    {
        void IExcelTool.ParseExcel<T>(string assetName, IDictionary<int, T> configDic)
        {
            foreach (var pair in ExcelHelper.ReadRows<T>(assetName, typeof(T).FullName))
            {
                configDic[pair.Key] = pair.Value;
            }
        }
    }
}
