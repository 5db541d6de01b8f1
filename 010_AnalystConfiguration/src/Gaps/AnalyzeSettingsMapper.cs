using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.Rest.Channels.JsonObjects
{
    [Serializable]

    public class AnalyzeSettingsMapper
    {
        public AnalyzeSettingsMapper()
        {
        }

        public AnalyzeSettingsMapper(object analyzeMapperContext)
        {
            AnalyzeMapperContext = analyzeMapperContext;
        }

        public object AnalyzeMapperContext { get; set; }

        // <gen>
        public void ApplyAnalyzeSettings(object channel, object bindings, object analyzeSettings, object isStreamAvailable) { throw new NotImplementedException(); }
        public object ToAnalyzeSettings(object channel, object bindings) { throw new NotImplementedException(); }
        // </gen>
    }
}
