// Stand-in for the remote-control agent, a host program that is not rebuilt here: it reads the
// config given with -f, names what it read, then runs until it is killed, as the agent does.
using System;
using System.Threading;
using ArticaUtils;

namespace pandorarc_agent
{
    static class Program
    {
        static void Main(string[] args)
        {
            int f = Array.IndexOf(args, "-f");
            ArticaConfigManager conf = new ArticaConfigManager(args[f + 1]);
            Console.WriteLine("pandorarc_agent: " + conf.ConfigFile + " prc_user=" + conf.getValue("prc_user") +
                " storage_dir=" + conf.getValue("storage_dir") + " language=" + conf.getValue("language"));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
