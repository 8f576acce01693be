/*
 * Formats log lines that start with the caller's class and method name and sends them to the Unity
 * console at a chosen severity. Every public method builds its text through output_sb, which reads
 * the stack two frames up to name the caller.
 */
namespace BrineTra
{
	using UnityEngine;
	using System;
	using System.Text;
	using System.Diagnostics;
	using System.Reflection;
	
	/// <summary>
	/// ログ出力関数群
	/// </summary>
	/// 
	/// 主に、UnityEngine.Debug.Log系関数を使用.
	public static class Log
	{
		//============
		private static StringBuilder output_sb(string fmt, params object[] args)
		{
			StringBuilder consol_log = new StringBuilder();

			// 呼び出し元情報 [クラス名] 方法名: を付ける。
			consol_log.Append("[");
			MethodBase method;
			StackFrame sf;
			// Frame 0 is output_sb and frame 1 is the public Log method, so frame 2 is the caller.
			// A call to Log.Info("x={0}", 5) from Player.Start gives "[Player] Start: x=5".
			sf = new StackFrame(2);
			method = sf.GetMethod();
			consol_log.Append(method.DeclaringType.Name);
			consol_log.Append("]");
			
			consol_log.Append(" ");
			consol_log.Append(method.Name);
			consol_log.Append(": ");

			// 实际内容
			consol_log.Append(args.Length > 0 ? string.Format(fmt, args) : fmt);
			return consol_log;
		}

		//============
		/// <summary>
		/// デバッグログ出力
		/// </summary>
		[Conditional("LOG_DEBUG")]
		public static void Debug(string fmt, params object[] args)
		{
			UnityEngine.Debug.Log(output_sb(fmt, args).ToString());
		}
		
		//============
		public static void Info(string fmt, params object[] args)
		{
			UnityEngine.Debug.Log(output_sb(fmt, args).ToString());
		}
		
		//============
		public static void Warn(string fmt, params object[] args)
		{
			UnityEngine.Debug.LogWarning(output_sb(fmt, args).ToString());
		}
		
		//============
		/// エラー
		public static void Error(string fmt, params object[] args)
		{
			UnityEngine.Debug.LogError(output_sb(fmt, args).ToString());
		}
		
		//============
		public static void Exception(Exception ex, string fmt, params object[] args)
		{
			// The message is logged as an error first, and then the exception with its stack trace
			// is logged as a separate entry.
			UnityEngine.Debug.LogError(output_sb(fmt, args).ToString());
			UnityEngine.Debug.LogException(ex);
		}
	}
}
