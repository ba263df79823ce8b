/*
 * Deserializes JSON, from a string or from a text asset fetched through the resource loader, into
 * typed objects or into a top-level key/value map held in ParsedObjects, and serializes objects
 * back to compact JSON. Every conversion that passes the shared settings skips null values and
 * reads and writes enums as their names. The parameterless loaders must run before Get,
 * GetDatasetObjects or GetDatasetJson, which all read ParsedObjects, and the dataset lookups use
 * the first known key spelling they find. The static extension and helper classes read values
 * already stored in ParsedObjects or cast object arrays to strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Imagine.Activities
{
    public class DynamicDataProvider : IDynamicDataProvider
    {
        private readonly IResourceLoader _resourceLoader;
        private readonly ILogger _logger;
        private JsonSerializerSettings _settings;

        public DynamicDataProvider(IResourceLoader resourceLoader, ILogger logger)
        {
            _resourceLoader = resourceLoader;
            _logger = logger;
            // NullValueHandling.Ignore drops null members when writing and leaves target members
            // untouched for null values when reading, and the StringEnumConverter makes enums
            // round-trip as their names rather than as numbers.
            _settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            _settings.Converters.Add(new StringEnumConverter());
        }

        /// <summary>
        /// Null until one of the parameterless loaders runs. When Newtonsoft parses into
        /// Dictionary&lt;string, object&gt;, nested objects and arrays are held as JSON token
        /// objects and primitives as boxed values, which is why the readers below parse
        /// value.ToString() again.
        /// </summary>
        public Dictionary<string, object> ParsedObjects { get; private set; }

        public void LoadJson(string json)
        {
            // Replaces the whole map. A failed parse sets it to null rather than keeping the
            // previous content.
            ParsedObjects = LoadJson<Dictionary<string, object>>(json);
        }

        public T LoadJson<T>(string json)
        {
            // Only JsonReaderException, which comes from malformed text, is caught and logged as
            // default(T). Other exceptions, such as a type mismatch during deserialization,
            // propagate to the caller.
            try
            {
                return JsonConvert.DeserializeObject<T>(json, _settings);
            }
            catch (JsonReaderException exception)
            {
                _logger.Error("JSON deserialization failed: " + exception.Message);
                return default(T);
            }
        }

        public void LoadJsonFile(string filename)
        {
            // A missing asset or empty text yields null, so ParsedObjects becomes null.
            ParsedObjects = LoadJsonFile<Dictionary<string, object>>(filename);
        }

        public T LoadJsonFile<T>(string filename)
        {
            ITextAsset textAsset = _resourceLoader.LoadTextAsset(filename);

            if ((textAsset != null) && (!string.IsNullOrEmpty(textAsset.Text)))
                return LoadJson<T>(textAsset.Text);

            return default(T);
        }

        /// <summary>
        /// Returns default(T) if the map is not loaded or the key is absent. For any T other than
        /// string, the stored value is turned back into text and parsed into T. For example, a
        /// stored number 5 becomes the text 5 and parses as an int, and a stored array becomes its
        /// JSON text and parses into a list type.
        /// </summary>
        public T Get<T>(string key)
        {
            object obj;
            if (ParsedObjects != null && ParsedObjects.TryGetValue(key, out obj))
            {
                // The stored value is cast directly, without parsing, so it must already be a
                // string or the cast throws.
                if (typeof(T) == typeof(string))
                    return (T)obj;

                return JsonConvert.DeserializeObject<T>(obj.ToString(), _settings);
            }
            return default(T);
        }
        
        /// <summary>
        /// Null text gives default(T) without calling the parser. Unlike LoadJson, malformed text
        /// is not caught here.
        /// </summary>
        public T GetFromJson<T>(string json)
        {
            if (json == null)
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(json, _settings);
        }
        
        public string GetJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, Formatting.None, _settings);
        }
        
        /// <summary>
        /// Parses the ToString() of any object, so both a JSON token taken from ParsedObjects and a
        /// raw JSON string work. Null gives default(T).
        /// </summary>
        public T GetFromJson<T>(object json)
        {
            if (json == null)
            {
                return default(T);
            }
            return GetFromJson<T>(json.ToString());
        }
        
        /// <summary>
        /// Requires ParsedObjects to be loaded, because ContainsKey is called on it directly. It
        /// checks four key spellings in a fixed order and parses only the first one present into an
        /// array of maps. If none is present, the result is null.
        /// </summary>
        public Dictionary<string, object>[] GetDatasetObjects()
        {
            Dictionary<string, object>[] datasets = null;
            if (ParsedObjects.ContainsKey("Datasets"))
            {
                datasets = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(ParsedObjects["Datasets"].ToString()).ToArray();
            }
            else if (ParsedObjects.ContainsKey("datasets"))
            {
                datasets = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(ParsedObjects["datasets"].ToString()).ToArray(); 
            }
            else if (ParsedObjects.ContainsKey("DatasetInfos"))
            {
                datasets = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(ParsedObjects["DatasetInfos"].ToString()).ToArray();
            }
            else if (ParsedObjects.ContainsKey("datasetInfos"))
            {
                datasets = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(ParsedObjects["datasetInfos"].ToString()).ToArray();
            }

            return datasets;
        }

        /// <summary>
        /// The id field is chosen by checking, in order, whether any dataset has Dataset,
        /// DatasetNumber, DS, DatasetNum or Number, with DataSetId as the fallback, and the first
        /// spelling found in any entry is then applied to all entries. Single requires exactly one
        /// entry whose id converts to the requested number and throws otherwise, and an entry
        /// lacking the chosen key also throws. For example, datasets [{"Number":1},{"Number":2}]
        /// with dataset 2 reach the Number branch and return the second map.
        /// </summary>
        public Dictionary<string, object> GetDatasetJson(int dataset)
        {
            Dictionary<string, object>[] datasets = GetDatasetObjects();
            if (datasets.Any(x => x.ContainsKey("Dataset")))
            {
                return datasets.Single(d => Convert.ToInt32(d["Dataset"]) == dataset);
            }
            if (datasets.Any(x => x.ContainsKey("DatasetNumber")))
            {
                return datasets.Single(d => Convert.ToInt32(d["DatasetNumber"]) == dataset);
            }
            if (datasets.Any(x => x.ContainsKey("DS")))
            {
                return datasets.Single(d => Convert.ToInt32(d["DS"]) == dataset);
            }
            if (datasets.Any(x => x.ContainsKey("DatasetNum")))
            {
                return datasets.Single(d => Convert.ToInt32(d["DatasetNum"]) == dataset);
            }
            if (datasets.Any(x => x.ContainsKey("Number")))
            {
                return datasets.Single(d => Convert.ToInt32(d["Number"]) == dataset);
            }
            return datasets.Single(d => Convert.ToInt32(d["DataSetId"]) == dataset);
        }
        
        /// <summary>
        /// Each To* converter returns null for null input and otherwise parses the input's text.
        /// The array forms parse into a List first and copy it with ToArray.
        /// </summary>
        public Dictionary<string, object>[] ToArrayOfDictionaries(object jsonString)
        {
            if (jsonString == null)
            {
                return null;
            }
            return GetFromJson<List<Dictionary<string, object>>>(jsonString.ToString()).ToArray();
        }
        
        public Dictionary<string, object> ToDictionary(object jsonString)
        {
            if (jsonString == null)
            {
                return null;
            }
            return GetFromJson<Dictionary<string, object>>(jsonString.ToString());
        }
        
        public IEnumerable<Dictionary<string, object>> ToEnumberableOfDictionaries(object jsonString)
        {
            if (jsonString == null)
            {
                return null;
            }
            return GetFromJson<IEnumerable<Dictionary<string, object>>>(jsonString.ToString());
        }
        
        public object[] ToObjectArray(object jsonString)
        {
            if (jsonString == null)
            {
                return null;
            }
            return GetFromJson<object[]>(jsonString.ToString());
        }
        
        public string[] ToStringArray(object jsonString)
        {
            if (jsonString == null)
            {
                return null;
            }
            return GetFromJson<List<string>>(jsonString.ToString()).ToArray();
        }
        
        public List<string> ToStringList(object jsonString)
        {
            if (jsonString == null)
            {
                return null;
            }
            return GetFromJson<List<string>>(jsonString.ToString());
        }
        
        public int[] ToIntArray(object jsonString)
        {
            if (jsonString == null)
            {
                return null;
            }
            return GetFromJson<List<int>>(jsonString.ToString()).ToArray();
        }
    }
    
    /// <summary>
    /// These extensions do no conversion. The `as` cast yields null unless the stored value is
    /// already an instance of the requested array type, and a missing key also yields null.
    /// ParsedObjects must be non-null because ContainsKey is called on it.
    /// </summary>
    public static class DynamicDataProviderExtensions
    {
        public static Dictionary<string, object>[] GetDeserializedDictionary(this IDynamicDataProvider dynamicDataProvider, string key)
        {
            Dictionary<string, object>[] result = null;
            if (dynamicDataProvider.ParsedObjects.ContainsKey(key))
            {
                result = dynamicDataProvider.ParsedObjects[key] as Dictionary<string, object>[];
            }
            return result;
        }
        
        public static object[] GetDeserializedArray(this IDynamicDataProvider dynamicDataProvider, string key)
        {
            object[] result = null;
            if (dynamicDataProvider.ParsedObjects.ContainsKey(key))
            {
                result = dynamicDataProvider.ParsedObjects[key] as object[];
            }
            return result;
        }
        
        public static List<int> GetDeserializedIntArray(this IDynamicDataProvider dynamicDataProvider, string key)
        {
            List<int> result = null;
            if (dynamicDataProvider.ParsedObjects.ContainsKey(key))
            {
                int[] ints = dynamicDataProvider.ParsedObjects[key] as int[];
                if (ints != null)
                {
                    // The int[] is copied into a new List, so changes to the result do not touch
                    // the stored array.
                    result = new List<int>(ints);
                }
            }
            return result;
        }
    }
    
    public static class DynamicDataHelpers
    {
        /// <summary>
        /// Casts each element to string, so a null element stays null and a non-string element
        /// throws InvalidCastException. A null array throws when enumerated.
        /// </summary>
        public static List<string> GetStringListFromJsonObjectArray(object[] jsonObjects)
        {
            List<string> result = new List<string>();
            foreach (object jsonObject in jsonObjects)
            {
                result.Add((string)jsonObject);
            }
            return result;
        }
    }
}
