/*
 * Wraps one HttpListenerContext for route handling, together with the unescaped request path and
 * per-request matching state.
 */
using System;
using System.Text.RegularExpressions;
using System.Net;

namespace CUDLR {
    public class RequestContext {
        public HttpListenerContext context;
        public Match match;
        public Boolean pass;
        public string path;
        public int currentRoute;

        public RequestContext(HttpListenerContext ctx)
        {
            context = ctx;
            match = null;
            pass = false;
            // The path is URL-unescaped, so "/a%20b" becomes "/a b", and the bare root "/" is
            // served as "/index.html".
            path = UnityEngine.WWW.UnEscapeURL(context.Request.Url.AbsolutePath);
            if (path == "/")        // default route
                path = "/index.html";
            // Matching state starts with no match, pass false and route index 0.
            currentRoute = 0;
        }
        
        public HttpListenerRequest Request {
            get {
                return context.Request;
            }
        }
        
        public HttpListenerResponse Response {
            get {
                return context.Response;
            }
        }
    }
}
