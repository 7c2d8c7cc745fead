/*
 * Turns an HTTP response body into a CleanFileResponseModel; the body is a JSON description
 * followed directly by the raw file bytes. The DescriptionSize and FileSize headers give the
 * length of each part. This class only reads; it never serializes requests.
 */
using Newtonsoft.Json;
using RequestResponseModels.RequestResponseModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace EngineCommunication
{
    public class CleanFileMediaType : MediaTypeFormatter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CleanFileMediaType()
        {
            // Registering application/json lets HttpClient pick this formatter for responses with
            // that content type.
            base.SupportedMediaTypes.Add(new MediaTypeHeaderValue("application/json"));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool CanReadType(Type type)
        {
            if (type == typeof(CleanFileResponseModel))
            {
                return true;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool CanWriteType(Type type)
        {
            // Returning false keeps this formatter out of request serialization.
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async override Task<object> ReadFromStreamAsync(Type type, System.IO.Stream readStream, HttpContent content, IFormatterLogger formatterLogger)
        {
            CleanFileResponseModel responcemodel = new CleanFileResponseModel();
            try
            {
                int descriptionSize = 0;
                int fileSize = 0;

                // If a size header is absent, its size stays 0, so that part comes out empty.
                if (content.Headers != null && content.Headers.TryGetValues("DescriptionSize", out IEnumerable<string> descriptionSizeValues))
                {
                    descriptionSize = int.Parse(descriptionSizeValues.FirstOrDefault());
                }

                if (content.Headers != null && content.Headers.TryGetValues("FileSize", out IEnumerable<string> fileSizeValues))
                {
                    fileSize = int.Parse(fileSizeValues.FirstOrDefault());
                }

                // The whole body is read from content; readStream is not used.
                byte[] bytes = await content.ReadAsByteArrayAsync();

                byte[] onlyBytes = new byte[fileSize];
                byte[] onlyJsonString = new byte[descriptionSize];

                // With DescriptionSize 40 and FileSize 1000, bytes 0 to 39 are JSON and bytes 40
                // to 1039 are the file. A body shorter than the two sizes together makes BlockCopy
                // throw, which the catch turns into an Exception result. Extra trailing bytes are
                // ignored.
                Buffer.BlockCopy(bytes, 0, onlyJsonString, 0, descriptionSize);
                Buffer.BlockCopy(bytes, descriptionSize, onlyBytes, 0, fileSize);

                string responceMessage = this.GetString(onlyJsonString);

                responcemodel = JsonConvert.DeserializeObject<CleanFileResponseModel>(responceMessage);

                responcemodel.FileData = onlyBytes;
            }
            catch (Exception ex)
            {
                // Read failures are returned as a result with a message, not thrown to the caller;
                // an empty description deserializes to null, so a fresh model carries the result.
                if (responcemodel == null)
                    responcemodel = new CleanFileResponseModel();
                responcemodel.Messages = "Problem with getting responce.Message: " + ex.Message;
                responcemodel.ResultType = ResultType.Exception;

            }

            return responcemodel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected string GetString(byte[] bytes)
        {
            // Each pair of bytes becomes one char in memory order, so the description is read as
            // UTF-16 rather than UTF-8.
            char[] chars = new char[bytes.Length / sizeof(char)];
            System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }
    }
}
