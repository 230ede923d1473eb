/*
 * Loads the ball table from a tagged binary stream and answers lookups by ID. The static
 * Deserialize overload for the table reads records until the reader reports tag -1. It hands each
 * record to the per-record overload through a lazily cached handler, and only then builds the
 * private ID dictionary from the filled list. GetBallConfigByID reads that dictionary, so it
 * returns results only after Deserialize has run on the same instance.
 */
using System.Collections.Generic;
using UnityEngine;

using tabtoy;

namespace DataBase
{
	public class DataConfig_BallConfig
	{

	    /// <summary>
	    /// Handlers are created on first use by the properties below and then shared by every
	    /// instance.
	    /// </summary>
	    private static DeserializeHandler<DataConfig_BallConfig> _DataConfig_BallConfigDeserializeHandler;
        private static DeserializeHandler<BallConfigDefine> _BallConfigDefineDeserializeHandler;
        /// <summary>  
		/// GetBallConfigByID时发生的Table日志
		/// </summary>
		public Logger TableLogger = new Logger();
		///
		/// <summary>
		/// Sheet1:
		///
		/// </summary>
		public List<BallConfigDefine> BallConfig = new List<BallConfigDefine>();
		/// <summary>
		/// Sheet1定义的排序字典，使用方式如下:
		///     BallConfigDefine element =  BallConfigByID[index];
		/// </summary>
		private Dictionary<int, BallConfigDefine> _BallConfigByID = new Dictionary<int, BallConfigDefine>();

		/// <summary>
		/// Sheet1定义的查询接口
		/// 返回一条BallConfigDefine记录
		/// <summary>
		///<param name="ID">索引ID</param>
		public BallConfigDefine GetBallConfigByID( int ID, BallConfigDefine def = default(BallConfigDefine) )
		{
            BallConfigDefine ret;
            // A miss falls back to the caller's default; for example, ID 7 absent with no default
            // logs an error and returns null, while a supplied default is returned silently.
            if (_BallConfigByID.TryGetValue(ID, out ret) == false)
			{
                if(def == null)
                {
    				this.TableLogger.ErrorLine("GetBallConfigByID failed, ID: {0}", ID );
                }
                return def;
			}

			return ret;
		}



        /// <summary>
        /// Wraps the table-level Deserialize overload; the generic argument decides which overload
        /// the method group binds to.
        /// </summary>
        private static DeserializeHandler<DataConfig_BallConfig> DataConfig_BallConfigDeserializeHandler
        {
            get
            {
                if (_DataConfig_BallConfigDeserializeHandler == null)
                    _DataConfig_BallConfigDeserializeHandler = new DeserializeHandler<DataConfig_BallConfig>(Deserialize);
                return _DataConfig_BallConfigDeserializeHandler;
            }
        }

        public static void Deserialize(DataConfig_BallConfig ins, DataReader reader)
        {
            int tag = -1;
            // Reading continues until ReadTag returns -1; each matching tag introduces one record.
            while (-1 != (tag = reader.ReadTag()))
            {
                switch (tag)
                {
                    case 0xa0000:
                        // Each record is read as a nested structure by the per-record overload
                        // below.
                        ins.BallConfig.Add(reader.ReadStruct<BallConfigDefine>( BallConfigDefineDeserializeHandler ));
                        break;
                }
            }

            // The index is built only after all records are in the list; Dictionary.Add throws if
            // two records share an ID, so IDs must be unique.
            for (int i = 0; i < ins.BallConfig.Count; i++)
            {
                BallConfigDefine content = ins.BallConfig[i];
                ins._BallConfigByID.Add(content.ID, content);
            }

        }
        /// <summary>
        /// Lazily created handler that binds to the per-record overload.
        /// </summary>
        private static DeserializeHandler<BallConfigDefine> BallConfigDefineDeserializeHandler
        {
            get
            {
                if (_BallConfigDefineDeserializeHandler == null)
                    _BallConfigDefineDeserializeHandler = new DeserializeHandler<BallConfigDefine>(Deserialize);
                return _BallConfigDefineDeserializeHandler;
            }
        }

        public static void Deserialize(BallConfigDefine ins, DataReader reader)
        {
            int tag = -1;
            // Each tag selects one field to fill; fields whose tags do not appear are left
            // untouched.
            while (-1 != (tag = reader.ReadTag()))
            {
                switch (tag)
                {
                    case 0x10000:
                        ins.ID = reader.ReadInt32();
                        break;
                    case 0x40001:
                        ins.Coins = reader.ReadUInt64();
                        break;
                    case 0x40002:
                        ins.BasicCoins = reader.ReadUInt64();
                        break;
                    case 0x10003:
                        ins.StoreUnlockID = reader.ReadInt32();
                        break;
                    case 0x60004:
                        ins.PrefabPath = reader.ReadString();
                        break;
                    case 0x60005:
                        ins.UIPrefabPath = reader.ReadString();
                        break;
                    case 0x60006:
                        ins.BallName = reader.ReadString();
                        break;
                    case 0x60007:
                        ins.BallInfo = reader.ReadString();
                        break;
                    case 0x60008:
                        ins.BallSkin = reader.ReadString();
                        break;
                    case 0x60009:
                        ins.WaterStain = reader.ReadString();
                        break;
                    case 0x1000a:
                        ins.BasicDia = reader.ReadInt32();
                        break;
                }
            }

        }
    }
    
}
