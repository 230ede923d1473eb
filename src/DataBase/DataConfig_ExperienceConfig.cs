/*
 * Loads a table of experience records from a tabtoy DataReader and indexes them by ID for lookup.
 * The table-level Deserialize reads tagged entries and parses each one into an
 * ExperienceConfigDefine through the record-level overload, using a cached handler. It builds the
 * ID dictionary only after all records are in. GetExperienceConfigByID reads only that dictionary,
 * so it finds nothing until Deserialize has run.
 */
using System;
using System.Collections.Generic;
using tabtoy;
using DataBase;

namespace DataBase
{
public class DataConfig_ExperienceConfig
{
		public  Logger TableLogger = new  Logger(); 

		/// <summary>
		/// Returns the record for ID; when the ID is absent it returns def, logging an error only
		/// if def is null, e.g. a missing ID 7 with no def logs "ID: 7" and returns null.
		/// </summary>
		public ExperienceConfigDefine GetExperienceConfigByID(int ID, ExperienceConfigDefine def = default(ExperienceConfigDefine))
		{
			ExperienceConfigDefine ret = default(ExperienceConfigDefine);

			if (_ExperienceConfigByID.TryGetValue(ID,out ret))
			{
				return ret;
			}
			else if (def == null)
			{
				TableLogger.ErrorLine("GetExperienceConfigByID failed, ID: {0}", ID); 
			}

			return def;
		}


		/// <summary>
		/// 等级配置
		/// </summary>
		public List<ExperienceConfigDefine> ExperienceConfig = new List<ExperienceConfigDefine>(); 
		private Dictionary<int, ExperienceConfigDefine> _ExperienceConfigByID = new Dictionary<int, ExperienceConfigDefine>(); 

		static DeserializeHandler<DataConfig_ExperienceConfig > _DataConfig_ExperienceConfigDeserializeHandler = null;
		private static DeserializeHandler<DataConfig_ExperienceConfig > DataConfig_ExperienceConfigDeserializeHandler
		{
			get
			{
				if (_DataConfig_ExperienceConfigDeserializeHandler == null)
				{
					_DataConfig_ExperienceConfigDeserializeHandler = new DeserializeHandler<DataConfig_ExperienceConfig >(Deserialize);
				}

				return _DataConfig_ExperienceConfigDeserializeHandler;
			}
		}
		static DeserializeHandler<ExperienceConfigDefine> _ExperienceConfigDefineDeserializeHandler = null;
		/// <summary>
		/// Cached delegate wrapping the record-level Deserialize, created on first use and passed
		/// to ReadStruct for every table entry.
		/// </summary>
		private static DeserializeHandler<ExperienceConfigDefine> ExperienceConfigDefineDeserializeHandler
		{
			get
			{
				if (_ExperienceConfigDefineDeserializeHandler == null)
				{
					_ExperienceConfigDefineDeserializeHandler = new DeserializeHandler<ExperienceConfigDefine>(Deserialize);
				}

				return _ExperienceConfigDefineDeserializeHandler;
			}
		}

		public static void Deserialize(DataConfig_ExperienceConfig ins, DataReader reader)
		{
			int tag = -1;
			// ReadTag returns -1 at the end of input; a tag with no case here assigns nothing.
			while(-1 != (tag = reader.ReadTag()))
			{
				switch(tag)
				{
					case 0xa0000:
						{
							ins.ExperienceConfig.Add(reader.ReadStruct<ExperienceConfigDefine>(ExperienceConfigDefineDeserializeHandler));
						}
						break;
				}
			} for (int i = 0, cnt = ins.ExperienceConfig.Count; i < cnt; i++)
			{
				var item = ins.ExperienceConfig[i];
				// Dictionary.Add throws on a duplicate ID, and because this loop walks the whole
				// list, running Deserialize twice on one instance re-adds existing IDs and throws.
				ins._ExperienceConfigByID.Add(item.ID, item);

			}
		}
		public static void Deserialize(ExperienceConfigDefine ins, DataReader reader)
		{
			int tag = -1;
			while(-1 != (tag = reader.ReadTag()))
			{
				switch(tag)
				{
					case 0x10000:
						{
							ins.ID  = reader.ReadInt32();
						}
						break;
					case 0x10001:
						{
							ins.NeedExperience  = reader.ReadInt32();
						}
						break;
					case 0x40002:
						{
							ins.CoinReward  = reader.ReadUInt64();
						}
						break;
					case 0x10003:
						{
							ins.DiaReward  = reader.ReadInt32();
						}
						break;
				}
			}
		}
	}


[Serializable]
public class ExperienceConfigDefine
{
    public int ID;
    public int NeedExperience;
    public ulong CoinReward;
    public int DiaReward;
		
}
}
