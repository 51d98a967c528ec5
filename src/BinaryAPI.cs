/*
 * Reads a BinaryFormatter-serialized List<T>, either from a file on disk or from the bytes of a
 * Unity TextAsset.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

using System.Runtime.Serialization.Formatters.Binary;

public static class BinaryAPI
{
    /// <summary>
    /// 使用bytes檔, 把他轉成List
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="iLoadPath">如果Data資料夾裡面有檔案A.bytes, 那麼路徑為"A"</param>
    /// <returns>T型態的List</returns>
    public static List<T> Binary2Data<T>(string iLoadPath)
    {
        List<T> list = null;
        BinaryFormatter formatter = new BinaryFormatter();

        // ".bytes" is appended to the given path; if no such file exists, the method returns null
        // instead of an empty list.
        if (File.Exists(iLoadPath + ".bytes"))
        {
            using (Stream tmpStream = File.Open(iLoadPath + ".bytes", FileMode.Open))
            {
                list = (List<T>)formatter.Deserialize(tmpStream);
            }
        }
        return list;
    }

    /// <summary>
    /// 使用bytes的資料流, 把他轉成List
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="iTextAssets">bytes的資料</param>
    /// <returns>T型態的List</returns>
    public static List<T> Binary2Data<T>(TextAsset iTextAssets)
    {
        List<T> list = null;
        // The whole asset is wrapped in a memory stream, and the cast fails if the stored object
        // is not a List<T>.
        Stream tmpStream = new MemoryStream(iTextAssets.bytes);
        BinaryFormatter formatter = new BinaryFormatter();
        list = (List<T>)formatter.Deserialize(tmpStream);
        return list;
    }
}
