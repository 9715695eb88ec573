/*
 * Sets the player's speed, health, jetpack time, attack strength and global score multiplier from
 * base values plus upgrade levels. It runs on Start and again on every UpgradeController.Upgraded
 * event while the component is enabled. The Player and Animal components must be on the same
 * object.
 */
using VallaTra.Data;
using VallaTra.Utils;
using MalbersAnimations;
using UnityEngine;

namespace VallaTra.Menu.Upgrades
{
    public class PlayerUpgrades : MonoBehaviour
    {
        private Animal animal;
        private UpgradeData upgrades;
        private Game.Player player;

        [SerializeField] private float startSpeed = 3;
        [SerializeField] private float startLife = 20;
        [SerializeField] private float startJetpackTime = 15;
        [SerializeField] private float scoreMultiplier = 1;
        [SerializeField] private float startAttackStrength = 1;

        void Start()
        {
            player = GetComponent<Game.Player>();
            animal = GetComponent<Animal>();
            upgrades = Singleton<GameData>.Instance.upgradeData;
            CalculatePlayerStats();
        }

        private void OnEnable()
        {
            UpgradeController.Upgraded += CalculatePlayerStats;
        }

        private void OnDisable()
        {
            UpgradeController.Upgraded -= CalculatePlayerStats;
        }

        /// <summary>
        /// Each stat is base plus level times a step. For example, green bottle level 3 gives 3 + 3
        /// × 0.7 = 5.1 trot speed, and life level 4 gives 20 + 8 = 28 health.
        /// </summary>
        private void CalculatePlayerStats()
        {
            animal.TrotSpeed = startSpeed + upgrades.GetUpgradeByName("greenBottleUpgrName").CurrentUpgradeLevel * 0.7f;
            player.MaxHealth = startLife + upgrades.GetUpgradeByName("lifeUpgradeName").CurrentUpgradeLevel * 2.0f;
            player.TimeJetpackEnabled = startJetpackTime + upgrades.GetUpgradeByName("timeUpgrName").CurrentUpgradeLevel * 5f;
            Game.GameState.instance.scoresMultilplier = scoreMultiplier + upgrades.GetUpgradeByName("yellowBottleUpgrName").CurrentUpgradeLevel * 5f;
            // Each attack upgrade level adds exactly 1.
            animal.attackStrength = startAttackStrength + upgrades.GetUpgradeByName("steelSnoutUpgrName").CurrentUpgradeLevel;

        }
    }
}
