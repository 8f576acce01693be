// Stand-in for the CUDLR web console's server: an HTTP server on 127.0.0.1 (port from the Port field) built on
// HttpListener. It answers with the [Route] methods found in the loaded assemblies, each called with a new
// instance of its parameter type (the game's RequestContext, built from the HttpListenerContext); a route
// marked for the main thread runs in the next Update. Unmatched paths get 404.
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace CUDLR
{
    public class Server : MonoBehaviour
    {
        public int Port = 55055;

        HttpListener listener;
        List<KeyValuePair<RouteAttribute, MethodInfo>> routes = new List<KeyValuePair<RouteAttribute, MethodInfo>>();
        readonly Queue<Action> mainThreadWork = new Queue<Action>();

        void Awake()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type type in types)
                {
                    if (type == null)
                        continue;
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        RouteAttribute route = (RouteAttribute)Attribute.GetCustomAttribute(method, typeof(RouteAttribute));
                        if (route != null && method.GetParameters().Length == 1)
                            routes.Add(new KeyValuePair<RouteAttribute, MethodInfo>(route, method));
                    }
                }
            }

            listener = new HttpListener();
            // This listens on the loopback address only, where CUDLR's own server listens on every
            // interface of the machine, so the console here can be reached only from the same
            // machine.
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", Port));
            listener.Start();
            listener.BeginGetContext(OnRequest, null);
        }

        void OnDestroy()
        {
            if (listener != null)
                listener.Close();
            listener = null;
        }

        void Update()
        {
            while (true)
            {
                Action work;
                lock (mainThreadWork)
                {
                    if (mainThreadWork.Count == 0)
                        return;
                    work = mainThreadWork.Dequeue();
                }
                work();
            }
        }

        void OnRequest(IAsyncResult result)
        {
            HttpListener current = listener;
            if (current == null || !current.IsListening)
                return;
            HttpListenerContext context;
            try { context = current.EndGetContext(result); }
            catch (Exception) { return; }
            current.BeginGetContext(OnRequest, null);

            try
            {
                if (!HandleRequest(context))
                    context.Response.StatusCode = (int)HttpStatusCode.NotFound;
            }
            catch (Exception e)
            {
                context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                Debug.LogException(e);
            }
            context.Response.Close();
        }

        bool HandleRequest(HttpListenerContext listenerContext)
        {
            object requestContext = null;
            foreach (KeyValuePair<RouteAttribute, MethodInfo> route in routes)
            {
                // CUDLR's own server hands each route its own RequestContext class, but here the
                // context type comes from each route's parameter. That type needs a constructor
                // taking the HttpListenerContext and public fields named path, match and pass.
                Type contextType = route.Value.GetParameters()[0].ParameterType;
                if (requestContext == null || requestContext.GetType() != contextType)
                    requestContext = Activator.CreateInstance(contextType, listenerContext);
                string path = (string)contextType.GetField("path").GetValue(requestContext);
                System.Text.RegularExpressions.Match match = route.Key.route.Match(path);
                if (!match.Success || !route.Key.methods.IsMatch(listenerContext.Request.HttpMethod))
                    continue;

                contextType.GetField("match").SetValue(requestContext, match);
                contextType.GetField("pass").SetValue(requestContext, false);
                object argument = requestContext;
                if (route.Key.runOnMainThread)
                {
                    ManualResetEventSlim done = new ManualResetEventSlim();
                    Exception error = null;
                    lock (mainThreadWork)
                    {
                        mainThreadWork.Enqueue(() => {
                            try { route.Value.Invoke(null, new object[] { argument }); }
                            catch (Exception e) { error = e; }
                            done.Set();
                        });
                    }
                    done.Wait();
                    if (error != null)
                        throw error;
                }
                else
                {
                    route.Value.Invoke(null, new object[] { argument });
                }

                if (!(bool)contextType.GetField("pass").GetValue(requestContext))
                    return true;
            }
            return false;
        }
    }
}
