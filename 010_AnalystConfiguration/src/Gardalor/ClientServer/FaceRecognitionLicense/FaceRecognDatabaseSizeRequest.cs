using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.FaceRecognitionLicense
{
    [Serializable]

    public class FaceRecognDatabaseSizeRequest : Gardalor.ClientServer.ServerRequest
    {
    }
}
