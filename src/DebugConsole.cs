/*
 * Routes console input to locally registered GM commands, and keeps a scene-wide instance
 * reachable through a lazily found static property.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using System.Linq;


public class DebugConsole : EldaTor.DebugConsoleBaseBehaviour
{

    private static DebugConsole _instance;
    public static DebugConsole Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(DebugConsole)) as DebugConsole;
            }
            return _instance;
        }
    }

    protected override void on_Awake()
    {
        // Assigned here so Instance needs no scene search once this object has woken.
        _instance = this;

        GmInstruction.Instance.RegisterCommandCallbacks();
    }

    protected override bool CheckClientGMInstruction(string inputString)
    {
        // Example: "Give 5" becomes command "give" with args ["5"]; doubled spaces produce empty
        // arguments.
        List<string> inputs = inputString.Split(' ').ToList();
        string debugCommand = inputs[0].ToLower();
        string[] args = inputs.GetRange(1, inputs.Count - 1).ToArray();

        if (_cmdTable.ContainsKey(debugCommand))
        {
            Debug.Log("GM Instruction:" + inputString);
            ((DebugCommand)_cmdTable[debugCommand]).Invoke(args);
            return true;
        }

        // Reached only when no table entry matches the lowercased command.
        NetRequest.instance.canRequest();
        return false;
    }
}
