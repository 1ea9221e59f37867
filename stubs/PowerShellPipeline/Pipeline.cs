// Stand-in for the pipeline API of System.Management.Automation (Runspace.CreatePipeline, Pipeline,
// its Commands and Invoke) that the PowerShell Standard reference assembly leaves out. The
// commands added in order form one pipeline, which runs in the given runspace through the
// PowerShell class that PowerShell Standard does provide.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace System.Management.Automation.Runspaces
{
    public static class RunspacePipelineExtensions
    {
        public static Pipeline CreatePipeline(this Runspace runspace)
        {
            return new Pipeline(runspace);
        }
    }

    public class Pipeline
    {
        private readonly Runspace _runspace;

        internal Pipeline(Runspace runspace)
        {
            _runspace = runspace;
            Commands = new PipelineCommands();
        }

        public PipelineCommands Commands { get; private set; }

        public Collection<PSObject> Invoke()
        {
            using (var powerShell = PowerShell.Create())
            {
                powerShell.Runspace = _runspace;
                foreach (var command in Commands.Items)
                {
                    if (command.Value)
                    {
                        powerShell.AddScript(command.Key);
                    }
                    else
                    {
                        powerShell.AddCommand(command.Key);
                    }
                }
                return powerShell.Invoke();
            }
        }
    }

    public class PipelineCommands
    {
        internal readonly List<KeyValuePair<string, bool>> Items = new List<KeyValuePair<string, bool>>();

        public void AddScript(string scriptContents)
        {
            Items.Add(new KeyValuePair<string, bool>(scriptContents, true));
        }

        public void Add(string command)
        {
            Items.Add(new KeyValuePair<string, bool>(command, false));
        }
    }
}
