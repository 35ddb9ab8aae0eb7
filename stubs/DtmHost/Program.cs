// Start of the DTM host, the stand-in of the FDT frame application: every host module of this
// program joins, then the command line picks the job.
using System;
using System.Linq;

namespace DtmHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            FrameHost host = new FrameHost(Console.Out);
            foreach (Type module in typeof(Program).Assembly.GetTypes().Where(t => t.IsClass && typeof(IHostModule).IsAssignableFrom(t)))
                ((IHostModule)Activator.CreateInstance(module)).Register(host);
            return host.Run(args);
        }
    }
}
