// Stand-in for the COM agent of the Thunder (迅雷) download manager, a host program that can't be had here.
// Only the members that the program calls: AddTask keeps a task's URL, CommitTasks hands the kept URLs on
// by appending them, one a line, to ThunderTasks.txt in the working folder, and forgets them.
using System.Collections.Generic;
using System.IO;

namespace ThunderAgentLib
{
    public class Agent
    {
        private readonly List<string> urls = new List<string>();

        public void AddTask(string url, string fileName, string folder, string comment, string referer, int startMode, int onlyOrigin, int threads)
        {
            urls.Add(url);
        }

        public void CommitTasks()
        {
            File.AppendAllLines("ThunderTasks.txt", urls);
            urls.Clear();
        }
    }
}
