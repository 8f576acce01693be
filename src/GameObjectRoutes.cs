/*
 * Serves a JSON array with the name of every GameObject found by FindObjectsOfType.
 */
using System;
using UnityEngine;
using CUDLR;
using Object = UnityEngine.Object;

public static class GameObjectRoutes {
    [CUDLR.Route("^/object/list.json$", "(GET|HEAD)", true)]
    public static void ListGameObjects(RequestContext context)
    {
        string result = "[";
        Object[] gameObjects = Object.FindObjectsOfType(typeof(GameObject));
        foreach (Object go in gameObjects) {
            result += string.Format("\"{0}\", ", go.name);
        }
        // Drops the trailing ", ", so two objects A and B give ["A", "B"], and no objects give [].
        result = result.TrimEnd(new char[] {',', ' '}) + "]";

        context.Response.WriteString(result, "application/json");
    }
}
