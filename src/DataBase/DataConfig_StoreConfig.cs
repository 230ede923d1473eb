/*
 * Loads the store card table from a tabtoy DataReader into a list of StoreConfigDefine records
 * plus an ID dictionary. The table-level Deserialize collects each tagged entry through the
 * record-level overload, then indexes the list by ID. GetStoreConfigByID answers only from that
 * index.
 */
using System;
using System.Collections.Generic;
using tabtoy;
using DataBase;

namespace DataBase
{
public class DataConfig_StoreConfig
{
		public  Logger TableLogger = new  Logger(); 

		/// <summary>
		/// Returns def when the ID is missing and logs an error only when def is null, so passing a
		/// non-null fallback suppresses the log.
		/// </summary>
		public StoreConfigDefine GetStoreConfigByID(int ID, StoreConfigDefine def = default(StoreConfigDefine))
		{
			StoreConfigDefine ret = default(StoreConfigDefine);

			if (_StoreConfigByID.TryGetValue(ID,out ret))
			{
				return ret;
			}
			else if (def == null)
			{
				TableLogger.ErrorLine("GetStoreConfigByID failed, ID: {0}", ID); 
			}

			return def;
		}


		public List<StoreConfigDefine> StoreConfig = new List<StoreConfigDefine>(); 
		private Dictionary<int, StoreConfigDefine> _StoreConfigByID = new Dictionary<int, StoreConfigDefine>(); 

		static DeserializeHandler<DataConfig_StoreConfig > _DataConfig_StoreConfigDeserializeHandler = null;
		private static DeserializeHandler<DataConfig_StoreConfig > DataConfig_StoreConfigDeserializeHandler
		{
			get
			{
				if (_DataConfig_StoreConfigDeserializeHandler == null)
				{
					_DataConfig_StoreConfigDeserializeHandler = new DeserializeHandler<DataConfig_StoreConfig >(Deserialize);
				}

				return _DataConfig_StoreConfigDeserializeHandler;
			}
		}
		static DeserializeHandler<StoreConfigDefine> _StoreConfigDefineDeserializeHandler = null;
		/// <summary>
		/// Lazily built delegate around the record-level Deserialize, reused for every ReadStruct
		/// call.
		/// </summary>
		private static DeserializeHandler<StoreConfigDefine> StoreConfigDefineDeserializeHandler
		{
			get
			{
				if (_StoreConfigDefineDeserializeHandler == null)
				{
					_StoreConfigDefineDeserializeHandler = new DeserializeHandler<StoreConfigDefine>(Deserialize);
				}

				return _StoreConfigDefineDeserializeHandler;
			}
		}

		public static void Deserialize(DataConfig_StoreConfig ins, DataReader reader)
		{
			int tag = -1;
			while(-1 != (tag = reader.ReadTag()))
			{
				switch(tag)
				{
					case 0xa0000:
						{
							ins.StoreConfig.Add(reader.ReadStruct<StoreConfigDefine>(StoreConfigDefineDeserializeHandler));
						}
						break;
				}
			} for (int i = 0, cnt = ins.StoreConfig.Count; i < cnt; i++)
			{
				var item = ins.StoreConfig[i];
				ins._StoreConfigByID.Add(item.ID, item);

			}
		}
		public static void Deserialize(StoreConfigDefine ins, DataReader reader)
		{
			int tag = -1;
			// A field whose tag never appears keeps its default: 0, false, or an empty string for
			// the text fields.
			while(-1 != (tag = reader.ReadTag()))
			{
				switch(tag)
				{
					case 0x10000:
						{
							ins.ID  = reader.ReadInt32();
						}
						break;
					case 0x60001:
						{
							ins.CardName  = reader.ReadString();
						}
						break;
					case 0x10002:
						{
							ins.Price  = reader.ReadInt32();
						}
						break;
					case 0x60003:
						{
							ins.Effect  = reader.ReadString();
						}
						break;
					case 0x10004:
						{
							ins.NextLvID  = reader.ReadInt32();
						}
						break;
					case 0x60005:
						{
							ins.CardType  = reader.ReadString();
						}
						break;
					case 0x50006:
						{
							// ReadFloat's result is widened into the double Income field, so the
							// value carries only single precision.
							ins.Income  = reader.ReadFloat();
						}
						break;
					case 0x70007:
						{
							ins.isCanBuy  = reader.ReadBool();
						}
						break;
				}
			}
		}
	}


[Serializable]
public class StoreConfigDefine
{
    public int ID;
    /// <summary>
    /// CardName, Effect and CardType start as empty strings, so a record lacking those tags never
    /// holds null.
    /// </summary>
    public string CardName = "";
    public int Price;
    public string Effect = "";
    public int NextLvID;
    public string CardType = "";
    public double Income;
    public bool isCanBuy;
		
}
}
