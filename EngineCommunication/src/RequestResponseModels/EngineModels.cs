using System;
using System.Collections.Generic;

namespace RequestResponseModels.EngineModels
{
    public class ResultResponseModel
    {
    }

    /// <summary>
    /// Filter of a results request.
    /// </summary>
    public class GetResultModel
    {
        public int numResults { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string WebSite { get; set; }
    }

    /// <summary>
    /// Error codes of the engine; HTTP status numbers are cast to it as they are.
    /// </summary>
    public enum MetashieldEngineErrors
    {
        ConnectionFail = 0
    }

    public class MetashieldEngineError
    {
        public MetashieldEngineErrors ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class ClientCleaningResponseModel
    {
    }
}

namespace RequestResponseModels.EngineModels.Analyzer
{
    using global::RequestResponseModels.RequestResponseModels;

    public class AnalyzeFileResponseModel
    {
        public string FileName { get; set; }
        public string Messages { get; set; }
        public string MessageToClient { get; set; }
        public ResultType ResultType { get; set; }
    }
}
