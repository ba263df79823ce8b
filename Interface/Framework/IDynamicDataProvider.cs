/*
 * Parses JSON into dictionaries and typed objects, keeps a table of parsed objects, and converts
 * loose JSON values into arrays, lists and dictionaries. The dataset accessors return per-dataset
 * objects as dictionaries.
 */
using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    public interface IDynamicDataProvider
    {
        Dictionary<string, object> ParsedObjects { get; }
        void LoadJson(string json);
        T LoadJson<T>(string json);
        void LoadJsonFile(string filename);
        T LoadJsonFile<T>(string filename);
        T Get<T>(string key);
        T GetFromJson<T>(string json);
        /// <summary>
        /// Goes the other way: serializes an object to JSON text.
        /// </summary>
        string GetJson(object obj);
        T GetFromJson<T>(object json);
        Dictionary<string, object>[] GetDatasetObjects();
        Dictionary<string, object> GetDatasetJson(int dataset);
        /// <summary>
        /// Each converter takes an object, so it can accept either raw JSON text or an already
        /// parsed value.
        /// </summary>
        Dictionary<string, object>[] ToArrayOfDictionaries(object jsonString);
        Dictionary<string, object> ToDictionary(object jsonString);
        IEnumerable<Dictionary<string, object>> ToEnumberableOfDictionaries(object jsonString);
        object[] ToObjectArray(object jsonString);
        string[] ToStringArray(object jsonString);
        List<string> ToStringList(object jsonString);
        int[] ToIntArray(object jsonString);
    }
}
