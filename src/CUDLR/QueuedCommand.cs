/*
 * Pairs a CommandAttribute with its string arguments as one value.
 */
namespace CUDLR
{
    struct QueuedCommand
    {
        public CommandAttribute command;
        public string[] args;
    }
}
