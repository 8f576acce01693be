using System;
using UnityEngine;

namespace Mars
{
	/// <summary>
	/// The server's clock (Unix seconds) as last told, and the local realtime it was told at.
	/// </summary>
	public class GameTime
	{
		private static GameTime _instance;

		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		private int _serverTime;

		private float _clientTick;

		public static GameTime instance
		{
			get
			{
				if (GameTime._instance == null)
				{
					GameTime._instance = new GameTime();
				}
				return GameTime._instance;
			}
		}

		public int serverTime
		{
			get { return this._serverTime; }
			set
			{
				this._serverTime = value;
				this._clientTick = Time.realtimeSinceStartup;
			}
		}

		public float clientTick
		{
			get { return this._clientTick; }
		}

		/// <summary>
		/// The server's time now.
		/// </summary>
		public int getAdjustTime()
		{
			return this._serverTime + (int)(Time.realtimeSinceStartup - this._clientTick);
		}

		/// <summary>
		/// The server's time at the start of today (local midnight).
		/// </summary>
		public int getTodayTime()
		{
			DateTime today = this.UnixTimeStampToDateTime(this.getAdjustTime()).Date;
			return (int)(today.ToUniversalTime() - GameTime.Epoch).TotalSeconds;
		}

		/// <summary>
		/// Seconds until a server time, as TimeCounter.getServerTimeLeft counts them.
		/// </summary>
		public int calcServerTimeLeft(int time)
		{
			return (int)(this._clientTick + (float)(time - this._serverTime) - Time.realtimeSinceStartup);
		}

		public DateTime UnixTimeStampToDateTime(double unixTimeStamp)
		{
			return GameTime.Epoch.AddSeconds(unixTimeStamp).ToLocalTime();
		}
	}
}
