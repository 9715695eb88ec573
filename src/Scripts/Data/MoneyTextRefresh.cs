/*
 * Keeps a UI text in step with the money amount: it writes the value once, then rewrites it on
 * each MoneyChanged.
 */
using UnityEngine;
using UnityEngine.UI;
using VallaTra.Utils;
namespace VallaTra.Data
{
    public class MoneyTextRefresh : MonoBehaviour
    {
        [SerializeField] private Text moneyText;

        private void Start()
        {
            moneyText.text = Singleton<GameData>.Instance.moneyData.Money.ToString();
            Singleton<GameData>.Instance.moneyData.MoneyChanged += ChangeMoneyText;
        }

        private void OnDestroy()
        {
            // The money asset outlives this object, so the handler is removed to stop calls after
            // destruction.
            Singleton<GameData>.Instance.moneyData.MoneyChanged -= ChangeMoneyText;
        }

        private void ChangeMoneyText()
        {
            moneyText.text = Singleton<GameData>.Instance.moneyData.Money.ToString();
        }
    }
}
