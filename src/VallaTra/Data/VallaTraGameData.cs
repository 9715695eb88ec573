/*
 * Holds the shared game-state objects on the GameData singleton and persists them to a
 * BinaryFormatter file in Application.persistentDataPath. SaveData loads in Awake and saves on
 * application quit. Save builds a fixed list of ISavable items, calls Save on each, then
 * serializes the list. Load deserializes the list through a binder that rejects types outside an
 * allowed set. It falls back to each item's defaults when the file is missing or fails to
 * deserialize.
 */
using VallaTra.Menu.Customization;
using VallaTra.Menu.Upgrades;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Data
{
    public class GameData : Singleton<GameData>
    {
        public UpgradeData upgradeData;
        public CustomizationData customiztionData;
        public MoneyData moneyData;
        public VallaTra.Data.Levels.LevelData levelData;
        public SaveData saveData;
    }

    public class SaveData : MonoBehaviour
    {
        const string savePath = "/Pig_S_game.dat";

        private void Awake()
        {
            Load();
        }

        private void OnApplicationQuit()
        {
            Save();
        }

        /// <summary>
        /// Deletes the save file and all PlayerPrefs. Defaults are reloaded only in play mode;
        /// outside it, this just wipes storage.
        /// </summary>
        public void ClearData()
        {
            System.IO.File.Delete(Application.persistentDataPath + savePath );
            PlayerPrefs.DeleteAll();

            if (Application.isPlaying)
            {
                LoadDefault();
            }
        }
        public void Save()
        {
            // Every item's Save runs before serialization, so the file holds the items in the
            // state they reach after Save.
            var listSavable = GetISavableData();

            foreach (var item in listSavable)
            {
                item.Save();
            }

            // File.Create overwrites any existing save.
            using (var file = System.IO.File.Create(Application.persistentDataPath + savePath))
            {
                var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                Debug.Log("<b>File saved at: </b>" + Application.persistentDataPath + savePath);
                formatter.Serialize(file, listSavable);
            }
        }

        public void Load()
        {
            if (System.IO.File.Exists(Application.persistentDataPath + savePath))
            {
                Debug.Log("<b>Load File:</b> " + Application.persistentDataPath + savePath);
                using (var file = System.IO.File.Open(Application.persistentDataPath + savePath, System.IO.FileMode.Open))
                {
                    System.Collections.Generic.List<ISavable> loadedSaveData;

                    var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    // The binder makes Deserialize throw SerializationException for any type that
                    // fails IsSaveFileType, and the catch below turns that into a default load.
                    formatter.Binder = new SaveFileBinder();

                    try
                    {
                        loadedSaveData = (System.Collections.Generic.List<ISavable>)formatter.Deserialize(file);
                    }
                    catch (System.Runtime.Serialization.SerializationException e)
                    {
                        Debug.Log(e.Message);
                        LoadDefault();
                        // Returns without calling Load on any item, so a corrupt or rejected file
                        // leaves only the defaults.
                        return;
                    }
                    foreach (var item in loadedSaveData)
                    {
                        item.Load();
                    }
                }
            }
            else
            {
                LoadDefault();
            }
        }

        private void LoadDefault()
        {
            var listSavable = GetISavableData();

            foreach (var item in listSavable)
            {
                item.LoadDefault();
            }
        }
        
        private sealed class SaveFileBinder : System.Runtime.Serialization.SerializationBinder
        {
            public override System.Type BindToType(string assemblyName, string typeName)
            {
                // Passing false makes GetType return null instead of throwing when the type cannot
                // be resolved, and that null is rejected along with disallowed types.
                var type = System.Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsSaveFileType(type))
                {
                    throw new System.Runtime.Serialization.SerializationException("Unexpected type in save file: " + typeName);
                }

                return type;
            }
        }

        /// <summary>
        /// Arrays recurse on their element type. Generic types pass only if the definition is
        /// List&lt;&gt; or comes from a game assembly, and every type argument passes too. For
        /// example, List&lt;ISavable&gt; passes as List&lt;&gt; with a game-assembly argument,
        /// while Dictionary&lt;string, int&gt; fails because its definition is in neither.
        /// </summary>
        private static bool IsSaveFileType(System.Type type)
        {
            if (type.IsArray)
            {
                return IsSaveFileType(type.GetElementType());
            }

            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(System.DateTime))
            {
                return true;
            }

            if (type.IsGenericType)
            {
                var definition = type.GetGenericTypeDefinition();
                if (definition != typeof(System.Collections.Generic.List<>) && !IsGameAssembly(definition.Assembly))
                {
                    return false;
                }

                foreach (var argument in type.GetGenericArguments())
                {
                    if (!IsSaveFileType(argument))
                    {
                        return false;
                    }
                }

                return true;
            }

            // Any other non-generic type has to come from one of the game assemblies.
            return IsGameAssembly(type.Assembly);
        }

        private static bool IsGameAssembly(System.Reflection.Assembly assembly)
        {
            // Several of these types may share an assembly; listing each one keeps the check
            // correct if they are ever split across assemblies.
            return assembly == typeof(SaveData).Assembly
                   || assembly == typeof(ISavable).Assembly
                   || assembly == typeof(UpgradeSaveData).Assembly
                   || assembly == typeof(CustomizationSaveData).Assembly
                   || assembly == typeof(VallaTra.Data.Levels.LevelSaveData).Assembly
                   || assembly == typeof(MoneySaveData).Assembly;
        }
        
        /// <summary>
        /// Returns fresh instances on each call, in a fixed order. Save and LoadDefault both build
        /// their item list here.
        /// </summary>
        static System.Collections.Generic.List<ISavable> GetISavableData()
        {
            return new System.Collections.Generic.List<ISavable>()
            {
                new UpgradeSaveData(), new CustomizationSaveData(), new VallaTra.Data.Levels.LevelSaveData(),
                new MoneySaveData(),
            };
        }
    }
}
