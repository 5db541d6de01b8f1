using System;

namespace ServerCore
{
    public class CertificateService
    {
    }
}
