using UnityEngine;

/// <summary>
/// The monsters' part of the start: the prefabs that MonsterManager and AreaSettings load from
/// Resources (the monsters of the pools, the tutorial visitors, the dark ball, the fey and the relic).
/// </summary>
public partial class GameSystem
{
    static partial void BuildMonsters()
    {
        foreach (string name in new[] { "Monster", "SpecialMonster", "DailyMonster", "GoldenMonster" })
        {
            string prefabName = name;
            Resources.RegisterPrefab("Monsters/Prefabs/" + name, () => MonsterPrefab(prefabName));
        }

        RegisterMonsterPrefab<LightDoll>("Monsters/Prefabs/LightDoll");
        RegisterMonsterPrefab<MonsterBall>("Monsters/Prefabs/MonsterBall");
        RegisterMonsterPrefab<FeyScript>("Monsters/Prefabs/FeyPrefab");
        RegisterMonsterPrefab<CorruptedLumi>("Monsters/Prefabs/CorruptedLumiLantern");
        RegisterMonsterPrefab<CottageObject>("Monsters/Prefabs/CottageObject");
        RegisterMonsterPrefab<MerchantFey>("Monsters/Prefabs/MerchantFey");
        RegisterMonsterPrefab<TurtieObject>("Monsters/Prefabs/TurtieObject");
        RegisterMonsterPrefab<ErebusTurtie>("Monsters/Prefabs/ErebusTurtie");
        RegisterMonsterPrefab<TowerOfLightObject>("Monsters/Prefabs/TowerOfLightObject");
        Resources.RegisterPrefab("Objects/RelicPrefab", () => new GameObject("RelicPrefab"));
    }

    static void RegisterMonsterPrefab<T>(string path) where T : Component
    {
        string name = path.Substring(path.LastIndexOf('/') + 1);
        Resources.RegisterPrefab(path, () => SceneBuilder.Create<T>(name, null).gameObject);
    }

    /// <summary>A monster with its skeleton, the damage text above it, and a spot for a fey.</summary>
    static GameObject MonsterPrefab(string name)
    {
        Monster monster = SceneBuilder.Create<Monster>(name, null);
        monster.m_monsterDamageTextPivot.localPosition = new Vector3(0f, 2f, 0f);
        monster.m_monsterBallPivot.localPosition = new Vector3(0f, 1f, 0f);
        Transform feySpot = new GameObject("FeySpawnPos").transform;
        feySpot.SetParent(monster.transform, false);
        monster.m_feySpawnPosList = new[] { feySpot };
        return monster.gameObject;
    }
}
