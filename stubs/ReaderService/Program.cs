// Stands in for the app's web service and the school portal: starts ReaderServiceHost as
// dotnet run --project stubs/ReaderService -- --urls http://127.0.0.1:PORT --books <folder of book files>
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;

namespace ReaderService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var arguments = new ConfigurationBuilder().AddCommandLine(args).Build();

            using (var host = ReaderServiceHost.Start(arguments["urls"], arguments["books"]))
                host.App.WaitForShutdown();
        }
    }
}
