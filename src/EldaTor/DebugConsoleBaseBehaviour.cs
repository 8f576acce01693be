/*
 * Runs an in-game Unity IMGUI debug console that keeps log lines, shows watched variables and
 * sends typed input on as GM instructions. The static API forwards to DebugConsole.Instance, and
 * LogMessage feeds two queues: a trimmed one drawn in Log mode and a full backlog turned into
 * selectable text in CopyLog mode. Update reads the backquote+D/S keys or swipes in the top-right
 * corner and calls switch_mode, which sets _mode and starts a 200 ms slide. slide_tick then moves
 * _slide_rect each frame, and OnGUI passes that rect to GUI.Window while MainWindow draws the
 * panel for the current mode. Subclasses implement on_Awake, which Awake calls last, after the
 * tables and the close/clear commands exist.
 */
#define DEBUG_LOG

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;

namespace EldaTor
{

    public abstract class DebugConsoleBaseBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Each type picks the label colour in DisplayNormalLog and the tag name in
        /// BuildDisplayString; Normal gets no tag and the default colour.
        /// </summary>
        public enum MessageTypes
        {
            Normal,
            Error,
            Warning,
            Command,
            System
        };

        /// <summary>
        /// None means closed; the IsOpen setter turns None into Log on open and sets None on close,
        /// so an open console is never in None.
        /// </summary>
        public enum Mode
        {
            None,
            Log,
            CopyLog,
            WatchVars
        };

        /// <summary>
        /// Signature for console commands: each callback gets the arguments as a string array.
        /// </summary>
        public delegate void DebugCommand(params string[] args);

        #region Internal data classes

        /// <summary>
        /// Immutable-in-practice log entry; when _useCustomColor is false, _displayColor is the
        /// zero Color and both readers ignore it in favour of the type's colour.
        /// </summary>
        private struct Message
        {
            private string _messageText;
            private MessageTypes _messageType;
            private Color _displayColor;
            private bool _useCustomColor;

            public Message(string messageText) { _messageText = messageText; _messageType = MessageTypes.Normal; _displayColor = new Color(); _useCustomColor = false; }

            public Message(string messageText, MessageTypes messageType) { _messageText = messageText; _messageType = messageType; _displayColor = new Color(); _useCustomColor = false; }

            public Message(string messageText, MessageTypes messageType, Color displayColor) { _messageText = messageText; _messageType = messageType; _displayColor = displayColor; _useCustomColor = true; }

            public Message(string messageText, Color displayColor) { _messageText = messageText; _messageType = MessageTypes.Normal; _displayColor = displayColor; _useCustomColor = true; }

            public string MessageText
            {
                get { return _messageText; }
                set { _messageText = value; }
            }

            public MessageTypes MessageType
            {
                get { return _messageType; }
                set { _messageType = value; }
            }

            public Color DisplayColor
            {
                get { return _displayColor; }
                set { _displayColor = value; }
            }

            public bool UseCustomColor
            {
                get { return _useCustomColor; }
                set { _useCustomColor = value; }
            }
        };

        #endregion

        #region Data & Functions

        /// <summary>
        /// Display queue, trimmed by LogMessage so at most _maxLinesForDisplay - 1 entries remain.
        /// </summary>
        private Queue<Message> _messages;
        /// <summary>
        /// Full backlog for CopyLog mode; LogMessage never trims it, only ClearLog empties it.
        /// </summary>
        private Queue<Message> _messagesBack;

        /// <summary>
        /// Trim threshold: LogMessage dequeues once the count reaches 32, so the view keeps 31
        /// lines.
        /// </summary>
        private int _maxLinesForDisplay = 32;
        private Color _defaultTextColor = Color.white;

        private string _inputString = string.Empty;
        private Vector2 _logScrollPos = Vector2.zero;
        private Vector2 _watchVarsScrollPos = Vector2.zero;

        private Mode _mode = Mode.None;
        /// <summary>
        /// Filled lazily on the first open frame in OnGUI; string.Empty means not built yet.
        /// </summary>
        private string _buildTime = string.Empty;

        /// <summary>
        /// Keys are lowercased command names; values are DebugCommand delegates.
        /// </summary>
        protected Hashtable _cmdTable;
        /// <summary>
        /// SortedList keeps watch vars ordered by key, which is the order they are drawn in
        /// WatchVars mode.
        /// </summary>
        private SortedList<string, WatchVar> _watchVarTable;

        // display string
        private StringBuilder _displayString;
        /// <summary>
        /// Input history of at most 5 non-empty lines, oldest at the front.
        /// </summary>
        private Queue<String> q_tmpInput;
        /// <summary>
        /// Index of the entry the History button shows; OnGUI resets it to the count after each new
        /// entry.
        /// </summary>
        private int nQueCount; // History

        // slide
        private bool _slide_busy = false;
        /// <summary>
        /// The rect actually drawn; during a slide it is _wndRect shifted up, afterwards it equals
        /// _wndRect.
        /// </summary>
        private Rect _slide_rect;
        /// <summary>
        /// Slide length and remaining time, both in milliseconds.
        /// </summary>
        private float _slide_time;
        private float _slide_elapse_time;

        #endregion

        /// <summary>
        /// Sizes the window to 80% of the screen, centred horizontally and pinned to the top; e.g.
        /// 1280x720 gives a 1024x576 window at x = 128, y = 0.
        /// </summary>
        private void onWindowSizeChange()
        {
            _wndSize = new Vector2(Screen.width * 0.8f, Screen.height * 0.8f);
            _wndRect = new Rect((Screen.width - _wndSize[0]) * 0.5f, 0, _wndSize[0], _wndSize[1]);
        }

        /// <summary>
        /// Subclass hook, called at the end of Awake once the queues, tables and built-in commands
        /// exist.
        /// </summary>
        protected abstract void on_Awake();

        #region MonoBehaviour

        // Initialization
        private void Awake()
        {
            // Everything here must run before any LogMessage call; LogMessage drops messages while
            // _messages is still null.
            _messages = new Queue<Message>();
            _messagesBack = new Queue<Message>();

            _cmdTable = new Hashtable();
            _watchVarTable = new SortedList<string, WatchVar>();
            _displayString = new StringBuilder();
            q_tmpInput = new Queue<string>();

            onWindowSizeChange();

            // RegisterCommandCallback uses Hashtable.Add, so a subclass registering "close" or
            // "clear" again in on_Awake would throw.
            RegisterCommandCallback("close", CMDClose);
            RegisterCommandCallback("clear", CMDClear);

            on_Awake();
        }

        #endregion

        #region Attached variables

        private Vector2 _wndSize;
        private Rect _wndRect;
        private bool _isOpen;
        private bool _needToSetFocus;
        /// <summary>
        /// Shared by GUI.Window and GUI.BringWindowToFront so both address the same window.
        /// </summary>
        private int _mainWindowId = 1111;

        /// <summary>
        /// Acts on DebugConsole.Instance rather than this object; setting it also keeps _mode
        /// consistent with the open state.
        /// </summary>
        public static bool IsOpen
        {
            get
            {
                return DebugConsole.Instance._isOpen;
            }
            set
            {
                DebugConsole.Instance._isOpen = value;

                if (value)
                {
                    if (DebugConsole.Instance._mode == Mode.None)
                        DebugConsole.Instance._mode = Mode.Log;
                }
                else
                {
                    DebugConsole.Instance._mode = Mode.None;
                }
            }
        }

        public static Mode DisplayMode
        {
            get
            {
                return DebugConsole.Instance._mode;
            }
        }

        #endregion

        #region static API

        // access static functions
        [Conditional("DEBUG_LOG")]
        public static void Log(string text)
        {
            // Every Log* wrapper is marked Conditional("DEBUG_LOG"), so calls to it are compiled
            // in only where that symbol is defined at the call site; the #define above covers this
            // file alone.
            DebugConsole.Instance.LogMessage(text);
        }

        [Conditional("DEBUG_LOG")]
        public static void Log(string text, MessageTypes messageType)
        {
            DebugConsole.Instance.LogMessage(text, messageType);
        }

        [Conditional("DEBUG_LOG")]
        public static void Log(string text, Color displayColor)
        {
            DebugConsole.Instance.LogMessage(text, displayColor);
        }

        [Conditional("DEBUG_LOG")]
        public static void Log(string text, MessageTypes messageType, Color displayColor, bool useCustomColor)
        {
            DebugConsole.Instance.LogMessage(text, messageType, displayColor, useCustomColor);
        }

        [Conditional("DEBUG_LOG")]
        public static void LogWarning(string text)
        {
            DebugConsole.Instance.LogMessage(text, MessageTypes.Warning);
        }

        [Conditional("DEBUG_LOG")]
        public static void LogError(string text)
        {
            DebugConsole.Instance.LogMessage(text, MessageTypes.Error);
        }

        /// <summary>
        /// Unlike the Log wrappers, Clear and the registration methods are not conditional and
        /// always run.
        /// </summary>
        public static void Clear()
        {
            DebugConsole.Instance.ClearLog();
        }

        public static void RegisterCommand(string commandString, DebugCommand commandCallback)
        {
            DebugConsole.Instance.RegisterCommandCallback(commandString, commandCallback);
        }

        public static void UnRegisterCommand(string commandString)
        {
            DebugConsole.Instance.UnRegisterCommandCallback(commandString);
        }

        public static void RegisterWatchVar(string name, WatchVar watchVar)
        {
            DebugConsole.Instance.AddWatchVarToTable(name, watchVar);
        }

        public static void UnRegisterWatchVar(string name)
        {
            DebugConsole.Instance.RemoveWatchVarFromTable(name);
        }
        #endregion

        #region commonly used command

        /// <summary>
        /// Only clears _isOpen; _mode and the slide state are left as they are.
        /// </summary>
        public void CMDClose(params string[] args)
        {
            _isOpen = false;
        }

        public void CMDClear(params string[] args)
        {
            ClearLog();
        }

        /// <summary>
        /// Needs exactly one argument; any other count is ignored without output.
        /// </summary>
        public void CMDTalk(params string[] args) // echo "example"
        {
            if (args.Length != 1)
                return;

            Log("cmd talk, " + args[0]);
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Returns false without doing anything while a slide is running. A new mode starts a slide
        /// and opens the console; asking for the current mode, or for None, closes it. E.g. in Log,
        /// backquote+D closes, while backquote+S switches to WatchVars and replays the slide.
        /// Opening Log also asks MainWindow to focus the input field.
        /// </summary>
        public bool switch_mode(Mode mode)
        {
            if (_slide_busy)
                return false;

            bool isSame = false;
            if (_mode != mode)
            {
                _mode = mode;
                slide_reset();
            }
            else
            {
                isSame = true;
            }

            if (_mode == Mode.None || isSame == true) // switch between modes(same mode)
            {
                IsOpen = false;
            }
            else
            {
                IsOpen = true;
                if (_mode == Mode.Log)
                    _needToSetFocus = true;
            }

            return true;
        }

        // Main update, handles input
        private void Update()
        {
            // Consoles are only reachable in Develop game mode or for GMs; otherwise the frame
            // ends here and slide_tick does not run either.
            if ((gDefines.GameMode == gDefines.eGameMode.Develop || gDefines.IsGM) == false)
                return;

            // The backquote must be held while D or S goes down; GetKeyDown fires once per press,
            // so each press toggles once.
            if (Input.GetKey(KeyCode.BackQuote))
            {
                if (Input.GetKeyDown(KeyCode.D))
                {
                    switch_mode(Mode.Log);
                }

                if (Input.GetKeyDown(KeyCode.S))
                {
                    switch_mode(Mode.WatchVars);
                }
            }

            // touch event
            if (Input.touchCount > 0)
            {
                // Only the first touch is checked.
                Touch t = Input.touches[0];

                float posX = t.position.x;
                float posY = t.position.y;

                int scrWidth = Screen.width;
                int scrHeitht = Screen.height;

                // Maps pixels to -1..1; e.g. posX 1200 on a 1280-wide screen gives 2 * 1200 / 1280
                // - 1 = 0.875, just outside the 0.9 corner limit.
                float x = (float)2.0 * posX / scrWidth - 1;	// -1 ~ 1(left ~ right)
                float y = (float)2.0 * posY / scrHeitht - 1;	// -1 ~ 1(bottom ~ top)

                // Per-frame movement in pixels that counts as a vertical swipe.
                float deltaSize = 0.4f;

                if (_isOpen == false)
                {
                    // The hot zone is the top-right corner: the rightmost 5% of width and topmost
                    // 10% of height, since touch y grows upward.
                    if (y > 0.8f && x > 0.9f)
                    {
                        // While closed, any touch there that is not moving down by more than 0.4
                        // pixels opens Log mode.
                        if (t.deltaPosition.y >= -deltaSize)
                        {
                            switch_mode(Mode.Log);
                        }
                    }
                }
                else
                {
                    if (y > 0.8f && x > 0.9f) // select change modes
                    { 
                        // Dragging down cycles Log and WatchVars (any other mode goes to Log);
                        // dragging up closes; movements between -0.4 and 0.4 do nothing.
                        if (t.deltaPosition.y <= -deltaSize)
                        {
                            if (DisplayMode == Mode.Log)
                            {
                                switch_mode(Mode.WatchVars);
                            }
                            else if (DisplayMode == Mode.WatchVars)
                            {
                                switch_mode(Mode.Log);
                            }
                            else
                            {
                                switch_mode(Mode.Log);
                            }
                        }
                        else if (t.deltaPosition.y >= deltaSize) // select close
                        {
                            switch_mode(Mode.None);
                        }
                    }
                }
            }

            // Runs after the input checks so a slide started this frame gets its first position
            // before OnGUI draws.
            slide_tick();
        }


        /// <summary>
        /// Starts a 200 ms slide; with elapse equal to the full time the offset is the whole yMax,
        /// so the window begins entirely above the screen, e.g. y 0..576 becomes -576..0.
        /// </summary>
        private void slide_reset()
        {
            _slide_busy = true;
            _slide_rect = new Rect(_wndRect);
            _slide_elapse_time = _slide_time = 200; // 0.2 sec

            // Offset = yMax * (1 - (time - elapse) / time), i.e. yMax * elapse / time: full height
            // at the start, zero at the end.
            float deltaHeight = _wndRect.yMax * (1 - (_slide_time - _slide_elapse_time) / (float)_slide_time);
            _slide_rect.yMin = _wndRect.yMin - deltaHeight;
            _slide_rect.yMax = _wndRect.yMax - deltaHeight;
        }

        private void slide_tick()
        {
            if (_slide_busy)
            {
                // Uses the remaining time before it is reduced, so e.g. with 100 ms left a
                // 576-high window is drawn 288 pixels up.
                float deltaHeight = _wndRect.yMax * (1 - (_slide_time - _slide_elapse_time) / (float)_slide_time);
                _slide_rect.yMin = _wndRect.yMin - deltaHeight;
                _slide_rect.yMax = _wndRect.yMax - deltaHeight;

                // Time.deltaTime is in seconds, so it is scaled to milliseconds to match
                // _slide_time.
                _slide_elapse_time -= Time.deltaTime * 1000.0f;
                if (_slide_elapse_time <= 0)
                {
                    // On finishing, the rect snaps exactly onto _wndRect and focus is requested
                    // for the input field.
                    _slide_busy = false;
                    _slide_rect.yMin = _wndRect.yMin;
                    _slide_rect.yMax = _wndRect.yMax;

                    _needToSetFocus = true;
                }
            }
        }

        // Main GUI update, handles drawing the window and user input
        private void OnGUI()
        {
            if (_isOpen)
            {
                if (_buildTime == string.Empty)
                {
                    _buildTime = string.Format(" (compiled at {0} {1})", UjBuildInfo.Time, UjBuildInfo.BuildID);
                }

                // Auto title setter
                _slide_rect = GUI.Window(_mainWindowId, _slide_rect, MainWindow, "Debug Console" + _buildTime);

                GUI.BringWindowToFront(_mainWindowId);

                // Only matches when the Log-mode text field, named in MainWindow, has keyboard
                // focus.
                String focusField = GUI.GetNameOfFocusedControl();

                // Check if we have pressed the Return key and the keyboard is in use for our textfield
                if (focusField == "DebugConsole/MainWindow/Mode.Log/inputString" &&
                    Event.current.type == EventType.KeyDown && Event.current.character == '\n') // for both android/pc
                {
                    // The Return key path evaluates and then records non-empty input in history;
                    // the Enter buttons in MainWindow evaluate without recording it.
                    EvalInputString(_inputString);

                    if (_inputString != string.Empty)
                    {
                        // Caps history at 5 by dropping the oldest entry before adding the new
                        // one.
                        if (5 <= q_tmpInput.Count)
                            q_tmpInput.Dequeue();
                        q_tmpInput.Enqueue(_inputString);

                        // Points one past the newest entry so the next History press shows the
                        // newest line.
                        nQueCount = q_tmpInput.Count;
                    }

                    _inputString = string.Empty;
                }
            }
        }
        
        // Show log messages(1/4)
        private void MainWindow(int windowID) // windowID = 1111
        {
            // Draws one layout per mode; None draws nothing, since OnGUI only calls this while
            // open.
            if (_mode == Mode.Log)
            {
                GUILayout.BeginHorizontal();

                GUILayout.BeginVertical();

                // VIEW
                _logScrollPos = GUILayout.BeginScrollView(_logScrollPos);
                DisplayNormalLog();

                GUILayout.EndScrollView();

                GUILayout.Space(4.0f);

                // INPUT
                GUILayout.BeginHorizontal();

                // Names the text field drawn next so OnGUI and the focus call below can find it.
                GUI.SetNextControlName("DebugConsole/MainWindow/Mode.Log/inputString");

                // Need to set focus after slide animation is finished
                if (_needToSetFocus)
                {
                    // Focus is applied here because the control was just named; the flag is set by
                    // switch_mode and when a slide ends.
                    GUI.FocusControl("DebugConsole/MainWindow/Mode.Log/inputString");
                    _needToSetFocus = false;
                }

                _inputString = GUILayout.TextField(_inputString);

                if (GUILayout.Button("Enter", GUILayout.Width(70), GUILayout.Height(20)))
                {
                    EvalInputString(_inputString);

                    _inputString = string.Empty;
                }

                if (GUILayout.Button("History", GUILayout.Width(70), GUILayout.Height(20)))
                {
                    if (0 < q_tmpInput.Count)
                    {
                        // Steps back through history and wraps; e.g. with [a, b, c] presses give
                        // c, b, a, then c again.
                        nQueCount -= 1;
                        if (nQueCount < 0)
                            nQueCount = q_tmpInput.Count - 1;

                        // Queue has no indexer, so it is copied to an array to read the chosen
                        // entry.
                        String[] stringArray = new String[q_tmpInput.Count];
                        q_tmpInput.CopyTo(stringArray, 0);

                        _inputString = stringArray[nQueCount];
                    }
                }

                GUILayout.EndHorizontal();

                GUILayout.Space(4.0f);

                // 2nd Line
                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                if (GUILayout.Button("Log Window", GUILayout.Width(128), GUILayout.Height(23)))
                {
                    // Switches mode directly, without a slide and without touching IsOpen.
                    _mode = Mode.CopyLog;
                }

                if (GUILayout.Button("Enter", GUILayout.Width(70), GUILayout.Height(20)))
                {
                    EvalInputString(_inputString);

                    _inputString = string.Empty;
                }

                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();

                GUILayout.EndVertical();

                GUILayout.EndHorizontal();
            }
            else if (_mode == Mode.CopyLog)
            {
                GUILayout.BeginHorizontal(); // for left margin of box, not margin of window

                GUILayout.Space(5.0f);

                GUILayout.BeginVertical();

                GUILayout.Space(5.0f);
                GUILayout.Label("Log Histroy:");

                _logScrollPos = GUILayout.BeginScrollView(_logScrollPos);

                // Rebuilds the full backlog text on every OnGUI pass while this mode is shown.
                BuildDisplayString();
                GUI.SetNextControlName("DebugConsole/MainWindow/Mode.Log/copyLogArea");
                // The text area is fixed to the window width so long lines scroll horizontally
                // inside the scroll view.
                GUILayout.TextArea(_displayString.ToString(), GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true), GUILayout.Width(_wndSize[0]));
                GUILayout.EndScrollView();
                
                GUILayout.Space(4.0f);

                // 2nd
                GUILayout.BeginHorizontal();

                GUILayout.FlexibleSpace();
                if (GUILayout.Button("Copy Log", GUILayout.Width(128), GUILayout.Height(23)))
                {
                    // Focuses the named text area and then selects all its text through the
                    // TextEditor state of the control holding the keyboard.
                    GUI.FocusControl("DebugConsole/MainWindow/Mode.Log/copyLogArea");
                    TextEditor _editor = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl);
                    _editor.SelectAll();
                }
                if (GUILayout.Button("Normal Mode", GUILayout.Width(128), GUILayout.Height(23)))
                {
                    _mode = Mode.Log;
                }

                GUILayout.EndHorizontal();


                GUILayout.EndVertical();

                GUILayout.EndHorizontal();
            }
            else if (_mode == Mode.WatchVars)
            {
                GUILayout.BeginHorizontal(); // for left margin of box, not margin of window

                GUILayout.Space(2.0f);

                GUILayout.BeginVertical();

                GUILayout.Space(2.0f);

                GUILayout.Label("Watched Vars:");

                _watchVarsScrollPos = GUILayout.BeginScrollView(_watchVarsScrollPos);

                // Shows each var's Name property, which can differ from its table key, and calls
                // GetValue on every draw.
                foreach (KeyValuePair<string, WatchVar> variable in _watchVarTable)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label(variable.Value.Name + ": ");
                    GUILayout.FlexibleSpace();
                    GUILayout.Label(variable.Value.GetValue());
                    GUILayout.Space(1.0f);
                    GUILayout.EndHorizontal();
                }

                GUILayout.EndScrollView();
                GUILayout.Space(4.0f);
                GUILayout.EndVertical();

                GUILayout.EndHorizontal();
            }
        }


        // normal log view
        private void DisplayNormalLog()
        {
            // Colour priority: a custom colour wins, then the type colour; Normal messages use
            // _defaultTextColor.
            if (_messages != null && 0 < _messages.Count)
            {
                foreach (Message message in _messages)
                {
                    Color tempColor = _defaultTextColor;
                    if (message.UseCustomColor)
                        tempColor = message.DisplayColor;
                    else if (message.MessageType == MessageTypes.Error)
                        tempColor = Color.red;
                    else if (message.MessageType == MessageTypes.Warning)
                        tempColor = Color.yellow;
                    else if (message.MessageType == MessageTypes.System)
                        tempColor = Color.green;
                    else if (message.MessageType == MessageTypes.Command)
                        tempColor = Color.magenta;

                    // The previous GUI.color is restored so later controls are not tinted.
                    Color oldColor = GUI.color;
                    GUI.color = tempColor;
                    GUILayout.Label(">> " + message.MessageText);
                    GUI.color = oldColor;
                }
            }
        }


        /// <summary>
        /// Wraps each line in tags named after its type or custom colour, e.g. an Error "boom"
        /// becomes "&gt;&gt; [error]boom[/error]"; Normal lines get no tags.
        /// </summary>
        private void BuildDisplayString()
        {
            // With an empty backlog the previous builder is left as it is.
            if (_messagesBack != null && 0 < _messagesBack.Count)
            {
                _displayString = new StringBuilder();
                foreach (Message message in _messagesBack)
                {
                    string strColor = string.Empty;
                    if (message.UseCustomColor == false)
                    {
                        if (message.MessageType == MessageTypes.Error)
                            strColor = "error";
                        else if (message.MessageType == MessageTypes.Warning)
                            strColor = "warning";
                        else if (message.MessageType == MessageTypes.System)
                            strColor = "system";
                        else if (message.MessageType == MessageTypes.Command)
                            strColor = "command";
                    }
                    else
                    {
                        strColor = "customColor(" + message.DisplayColor.ToString() + ")";
                    }

                    if (!string.IsNullOrEmpty(strColor))
                        _displayString.AppendLine(">> [" + strColor + "]" + message.MessageText + "[/" + strColor + "]");
                    else
                        _displayString.AppendLine(">> " + message.MessageText);
                }
            }
        }


        /// <summary>
        /// Input first goes to CheckClientGMInstruction; only if that returns false is it placed in
        /// a GmInstruction batch under the "cmdstr" key, and the batch is disposed when the using
        /// block ends.
        /// </summary>
        public void EvalInputString(string inputString)
        {
            if (CheckClientGMInstruction(inputString))
                return;


            using (Mars.BatchCmdDeliver do_attachAsync = new Mars.BatchCmdDeliver(Mars.eNetCmd_Shared.GmInstruction, false, false))
            {
                do_attachAsync.JsonSet["cmdstr"] = inputString;
            }
        }

        #endregion

        #region Private functions(public interfaces)

        public void LogMessage(string text)
        {
            LogMessage(text, MessageTypes.Normal, Color.white, false);
        }

        public void LogMessage(string text, MessageTypes messageType)
        {
            LogMessage(text, messageType, Color.white, false);
        }

        public void LogMessage(string text, Color displayColor)
        {
            LogMessage(text, MessageTypes.Normal, displayColor, true);
        }

        /// <summary>
        /// Both queues get a new entry; only the display queue is trimmed. E.g. 31 lines plus one
        /// makes 32, which reaches the limit, so the oldest is dropped back to 31.
        /// </summary>
        public void LogMessage(string text, MessageTypes messageType, Color displayColor, bool useCustomColor)
        {
            if (_messages != null)
            {
                if (useCustomColor == true)
                {
                    _messages.Enqueue(new Message(text, messageType, displayColor));
                    _messagesBack.Enqueue(new Message(text, messageType, displayColor));
                }
                else
                {
                    _messages.Enqueue(new Message(text, messageType));
                    _messagesBack.Enqueue(new Message(text, messageType));
                }
                if (_messages.Count >= _maxLinesForDisplay)
                {
                    _messages.Dequeue();
                }
                // A y far past any content makes the scroll view show the bottom, where the new
                // line is.
                _logScrollPos = new Vector2(_logScrollPos.x, 50000);
            }
        }

        public void ClearLog()
        {
            _messages.Clear();
            _messagesBack.Clear();
        }

        public void RegisterCommandCallback(string commandString, DebugCommand commandCallback)
        {
            // Names are stored lowercased, so "Close" and "close" collide; Hashtable.Add throws on
            // a name that is already registered.
            _cmdTable.Add(commandString.ToLower(), new DebugCommand(commandCallback));
        }

        public void UnRegisterCommandCallback(string commandString)
        {
            // Removing a name that was never registered does nothing.
            _cmdTable.Remove(commandString.ToLower());
        }

        public void AddWatchVarToTable(string name, WatchVar watchVar)
        {
            // The first registration for a name wins; later ones with the same name are ignored.
            if (!_watchVarTable.ContainsKey(name))
            {
                _watchVarTable.Add(name, watchVar);
            }
        }

        public void RemoveWatchVarFromTable(string name)
        {
            if (_watchVarTable.ContainsKey(name))
            {
                _watchVarTable.Remove(name);
            }
        }

        #endregion

        /// <summary>
        /// 게임 외부로 전송하지않습니다.
        /// 클라이언트에서만 수행 합니다.
        /// </summary>
        protected virtual bool CheckClientGMInstruction(string inputString)
        {
            return false;
        }
    }

    /// <summary>
    /// Base for values shown in WatchVars mode; subclasses turn their value into text in GetValue.
    /// </summary>
    public abstract class WatchVar
    {
        private string _name = "Default WatchVar";

        /// <summary>
        /// Registers itself through the static API, so constructing a watch var needs
        /// DebugConsole.Instance; a name already in the table leaves this instance unlisted.
        /// </summary>
        public WatchVar(string name)
        {
            _name = name;

            DebugConsoleBaseBehaviour.RegisterWatchVar(_name, this);
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public abstract string GetValue();
    }


    /// <summary>
    /// Holds a value of any type and shows it with ToString.
    /// </summary>
    public class WatchType<T> : WatchVar
    {
        private T _value;

        public WatchType(string name, T defValue)
            : base(name)
        {
            // Set after base registration, so the var is already in the table when its first value
            // is stored.
            Value = defValue;
        }

        public T Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public override string GetValue()
        {
            return _value.ToString();
        }
    }
}
