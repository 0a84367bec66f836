/*
 * Fills a caller-supplied int-keyed dictionary with T objects parsed from a named asset.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
    public interface IExcelTool
    {
        void ParseExcel<T>(string assetName, IDictionary<int, T> configDic) where T : class, new();
    }
}
