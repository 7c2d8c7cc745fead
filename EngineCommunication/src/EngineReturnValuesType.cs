using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace EngineCommunication
{
    /// <summary>
    /// Type of the return value
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum EngineReturnValuesType
    {
        /// <summary>
        /// No problem
        /// </summary>
        OK,

        /// <summary>
        /// Avaliable new update, not applied
        /// </summary>
        UpdateAvaliable,

        /// <summary>
        /// Something wrong
        /// </summary>
        Error,
    }
}
