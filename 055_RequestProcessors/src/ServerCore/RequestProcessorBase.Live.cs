namespace ServerCore
{
    public abstract partial class RequestProcessorBase
    {
        /// <summary>What the server tells the services it calls about itself.</summary>
        protected ServerContext GetServerContext() => new ServerContext();
    }

    public class ServerContext
    {
        public ProductInfo GetProductInfo() => new ProductInfo();
    }

    /// <summary>The product: its type and version, as its outgoing HTTP requests name it.</summary>
    public class ProductInfo
    {
        public string GetUserAgent() => ApplicationInfo.GetInstance().GetProductTypeName() + "/" + typeof(ProductInfo).Assembly.GetName().Version;
    }
}
