/*
 * An asset that describes a material: its id, type, rarity, sprite data and upgrade cost. Its name
 * is localized from a key built out of the short key. Its costs come from the rarity or from the
 * nested upgrade record.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[CreateAssetMenu(fileName = "MaterialData", menuName = "MaterialData")]
public class MaterialData : ScriptableObject
{
	public enum TYPE_ID{
		Mushroom = 1,
		/// <summary>
		/// The values continue from 1, so Cotton is 2, Feather is 3 and Flower is 4.
		/// </summary>
		Cotton,
		Feather,
		Flower,
	}


	public const string LOCALIZATION_SHEET_NAME = "Guild";

	public tk2dSpriteData m_spriteData;
	
	public int m_id;
	public TYPE_ID m_typeId;

	public string m_shortKey;
	
	public RARITY m_rarity;
	
	public UpgradeMatCostData m_upgradeCost = null;

	public string Name {
		get{
			// For example, the short key "cotton" is looked up as "material_cotton" in the Guild
			// sheet.
			string key = string.Format("material_{0}", m_shortKey);
			return Language.Get(key, LOCALIZATION_SHEET_NAME);
		}
	}

	public string AnalyticName {
		get{
			// This joins the localized name with the rarity name, so the result changes with the
			// current language.
			return string.Format("{0}_{1}", Name, m_rarity.ToString());
		}
	}
	
	public int UpgradeMatId {
		get{
			// With no upgrade material assigned, all three upgrade getters return 0 even when
			// amounts are set.
			if(m_upgradeCost.m_data == null){
				return 0;
			}
			return m_upgradeCost.m_data.m_id;
		}
	}
	
	public int UpgradeMatAmountCost{
		get{
			if(m_upgradeCost.m_data == null){
				return 0;
			}
			return (int)m_upgradeCost.m_amount;
		}
	}
	
	public int UpgradeLightSeedCost{
		get{
			if(m_upgradeCost.m_data == null){
				return 0;
			}
			return (int)m_upgradeCost.m_upgradeLightSeedCost;
		}
	}
	
	public int LightSeedCost{
		get{
			int quantity = 0;
			// A rarity not listed here costs 0.
			switch(m_rarity){
			case RARITY.Normal:
				quantity = 5;
				break;
			case RARITY.Rare:
				quantity = 20;
				break;
			case RARITY.Epic:
				quantity = 100;
				break;
			}
			return quantity;	//5, 20, 100
		}
	}
	
	[System.Serializable]
	public class UpgradeMatCostData{
		public MaterialData m_data = null;
		public ObscuredInt m_amount;
		public ObscuredInt m_upgradeLightSeedCost;
	}
	
	public enum RARITY{
		Normal = 0,
		Rare = 1,
		Epic = 2,
	}
}
