/*
 * On scene wake, places the player at the spawn point chosen by the current level index and
 * activates that spawn object, so startPosition needs an entry for every selectable index.
 */
using UnityEngine;
using VallaTra.Utils;

namespace VallaTra.Data.Levels
{
    public class StartLevelPositions : MonoBehaviour
    {
        [SerializeField] private Transform playerTransform;
        [SerializeField] private Transform[] startPosition;

        private void Awake()
        {   
            var index = Singleton<GameData>.Instance.levelData.CurrentLevelIndex;
            playerTransform.position = startPosition[index].position;
            playerTransform.rotation = startPosition[index].rotation;
            startPosition[index].gameObject.SetActive(true);
        }
    }
}
