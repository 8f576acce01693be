// Stand-in for the CUDLR web console: the attributes that mark its routes and console commands.
using System;
using System.Text.RegularExpressions;

namespace CUDLR
{
    [AttributeUsage(AttributeTargets.Method)]
    public class RouteAttribute : Attribute
    {
        public Regex route;
        public Regex methods;
        public bool runOnMainThread;

        public RouteAttribute(string route, string methods = "(GET|HEAD)", bool runOnMainThread = true)
        {
            this.route = new Regex(route, RegexOptions.IgnoreCase);
            this.methods = new Regex(methods);
            this.runOnMainThread = runOnMainThread;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
    }
}
