/*
 * Loads an XML list of update records from a file into one static cached model, and writes that
 * cached model back to the file. GetConfig records the path and deserializes only when nothing is
 * cached; if the path is empty or the file is missing, it falls back to an empty list. Save goes
 * through GetConfig, so it writes the cached model rather than rereading the file.
 * InvalidateCachedData clears the cache so the next GetConfig reads the file again.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;
using System.Xml.Serialization;

namespace EngineCommunication
{
    /// <summary>
    /// For managing and accessing the update file
    /// </summary> 
    [Serializable()]
    [XmlRoot("UpdatesAvailable", Namespace = "", IsNullable = false)]
    public class UpdateModel
    {
        /// <summary>
        /// Shared lock so that a read in BuildCachedData and a write in Save never overlap within
        /// this process.
        /// </summary>
        private static object syncRoot = new Object();
        /// <summary>
        /// Overwritten by every GetConfig call; the parameterless Save writes to whichever path was
        /// passed last.
        /// </summary>
        public static string UpdateFilePath;
        /// <summary>
        /// Shared by all callers: once set, a GetConfig call with a different path still returns
        /// this model until InvalidateCachedData clears it.
        /// </summary>
        private static UpdateModel cachedData = null;

        private BindingList<UpdateData> updates;

        [XmlArray("Updates")]
        [XmlArrayItem("Update")]
        public BindingList<UpdateData> Updates
        {
            get
            {
                return updates;
            }
            set
            {
                updates = value;
            }
        }

        /// <summary>
        /// Read the update file. Cache the data.
        /// </summary>
        public static UpdateModel GetConfig(string path)
        {
            UpdateFilePath = path;

            try
            {
                // The file is read only on the first call or after the cache has been invalidated.
                if (cachedData == null)
                {
                    BuildCachedData(UpdateFilePath);
                }

                // An empty path, a missing file or XML without an Updates element leaves the cache
                // or its list null. Either case is turned into a model with zero updates so
                // callers can add to it.
                if (cachedData == null || cachedData.Updates == null)
                {
                    if (cachedData == null)
                    {
                        cachedData = new UpdateModel();
                    }
                    cachedData.Updates = new BindingList<UpdateData>();
                }

                return cachedData;
            }
            catch (Exception ex)
            {
                // Read failures rethrown by BuildCachedData end here, so the caller gets null and
                // the cache stays null.
                System.Diagnostics.Trace.WriteLine(String.Format(MetashieldConfiguration.Constants.Instance.ExceptionXmlRead, ex.Message));
                return null;
            }
        }

        /// <summary>
        /// Force fresh read of data
        /// </summary>
        public static void InvalidateCachedData()
        {
            cachedData = null;
        }

        private static void BuildCachedData(object e)
        {
            try
            {
                // When the path is empty or the file doesn't exist, nothing is read and cachedData
                // keeps its current value.
                if (!String.IsNullOrEmpty((String)e) && File.Exists((String)e))
                {
                    lock (syncRoot)
                    {
                        using (FileStream fileStream = new FileStream((String)e, FileMode.Open))
                        {
                            cachedData = new System.Xml.Serialization.XmlSerializer(typeof(UpdateModel)).Deserialize(fileStream) as UpdateModel;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(String.Format(MetashieldConfiguration.Constants.Instance.ExceptionXmlRead, ex.Message));
                // An existing file that cannot be read must not be replaced by an empty list:
                // GetConfig then gives null and Save writes nothing.
                throw;
            }
        }

        /// <summary>
        /// Save the model to file.
        /// </summary>
        private static void Save(object e)
        {
            try
            {
                UpdateModel o = GetConfig((String)e);
                if (o == null)
                    return;

                lock (syncRoot)
                {
                    // FileMode.Create creates the file or truncates it, so the serialized model
                    // replaces all earlier content.
                    using (FileStream fileStream = new FileStream((String)e, FileMode.Create))
                    {
                        new System.Xml.Serialization.XmlSerializer(
                            typeof(UpdateModel)).Serialize(fileStream, o);
                    }
                }
            }
            catch (Exception ex)
            {
                // Write errors are only traced; the caller is not told the save failed.
                System.Diagnostics.Trace.WriteLine(String.Format(MetashieldConfiguration.Constants.Instance.ExceptionXmlWrite, ex.Message));
            }
        }

        public static void Save()
        {
            // If GetConfig was never called, the path is null. GetConfig then yields an empty
            // model, the FileStream constructor throws, and the error is only traced.
            Save(UpdateFilePath);
        }
    }

    /// <summary>
    /// For the data of a single update.
    /// </summary>
    public class UpdateData
    {
        /// <summary>
        /// Each property is written as a plain string attribute of an Update element; the date
        /// values are stored as text and never parsed.
        /// </summary>
        [XmlAttribute()]
        public string InstanceId { get; set; }
        [XmlAttribute()]
        public string Date { get; set; }
        [XmlAttribute()]
        public string UpdateFilePath { get; set; }
        [XmlAttribute()]
        public string DateProcessed { get; set; }
    }
}
