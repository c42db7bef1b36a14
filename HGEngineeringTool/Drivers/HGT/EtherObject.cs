using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;

namespace HGEngineeringTool.Drivers.HGT
{
	/// <summary>
	/// expressの本体.
	/// Ipcの入口
	/// 各種関数を実態はexpressにあるこのクラスの関数
	/// </summary>
	public class EtherObject : MarshalByRefObject
	{

		/// <summary>
		/// expressのポートリスト(ポート番号, シリアルナンバー)
		/// </summary>
		public List<Tuple<int, string>> ServerPort { get; set; } = new List<Tuple<int, string>>();

		/// <summary>
		/// Ipcで使う固有ID(Appと合わせる必要がある
		/// </summary>
		public const string SERVERID = "{AD234CC5-F032-4785-B694-1866590D536B}";

		/// <summary>
		/// Ipcで使うハンドル(Appと合わせる必要がある)
		/// </summary>
		public const string HANDRER = "handler";

		/// <summary>
		/// インスタンス
		/// </summary>
		private static EtherObject instance;

		/// <summary>
		/// An explicit static constructor keeps static field initialization from running before the
		/// first access.
		/// </summary>
		static EtherObject()
		{
		}

		/// <summary>
		/// インスタンスを作成する
		/// </summary>
		public EtherObject()
		{
		}

		/// <summary>
		/// インスタンス プロパティ
		/// </summary>
		public static EtherObject Instance
		{
			get
			{
				// Lazy and unlocked; two threads arriving together could each register a client
				// channel, and registering one twice throws.
				if (instance == null)
				{
					IpcClientChannel channel = new IpcClientChannel();
					ChannelServices.RegisterChannel(channel, true);
					// Returns a proxy only; the companion process is not contacted until a member
					// is called, so a missing server only shows up then.
					instance = (EtherObject)Activator.GetObject(typeof(EtherObject), "ipc://" + SERVERID + "/" + HANDRER);
				}
				return instance;
			}
		}
	}
}
