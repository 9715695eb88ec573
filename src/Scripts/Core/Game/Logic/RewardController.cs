/*
 * Registers a callback on the reward video button that adds 40 to the shared money total and then
 * saves game data.
 */
using Vallatra.Ad;
using VallaTra.Data;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Rewards
{
    public class RewardController : MonoBehaviour
    {
        [SerializeField]
        private RewardVideoButton button;

        private void Start()
        {
            button.SetReward(() =>
            {
                Singleton<GameData>.Instance.moneyData.Money += 40;
                Singleton<GameData>.Instance.saveData.Save();
            });
        }
    }
}
