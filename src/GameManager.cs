/*
 * Keeps the player's money in PlayerPrefs under "money", reading it on Awake and writing it on
 * every change. It also owns the lose screen and the info text, and other code reaches it through
 * the lazily found Instance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LANRIDOR
{
    public class GameManager : MonoBehaviour
    {
        private static GameManager instance;

        public static GameManager Instance
        {
            get
            {
                if (instance == null)
                {
                    // Found on first use and cached after that.
                    instance = FindObjectOfType<GameManager>();
                }
                return instance;
            }
        }

        public static string balanceSheetId = "balance";

        /// <summary>
        /// The starting money, until a saved amount replaces it on Awake.
        /// </summary>
        public int money;
        public GameObject loseScreen;
        public Text infoText;

        void Awake()
        {
            // Keeps the value already in the field when nothing has been saved.
            money = PlayerPrefs.GetInt("money", money);
        }

        /// <summary>
        /// Pays only when the money is enough.
        /// </summary>
        public bool Buy(int price)
        {
            // With 1000 money, a price of 150 leaves 850; with 100 money, a price of 150 buys
            // nothing.
            if (money < price)
                return false;
            AddMoney(-price);
            return true;
        }

        public void AddMoney(int amount)
        {
            money += amount;
            // Written on every change; Program calls PlayerPrefs.Save on exit.
            PlayerPrefs.SetInt("money", money);
        }

        public void Lose()
        {
            loseScreen.SetActive(true);
        }

        public void ShowInfo(string text)
        {
            infoText.text = text;
        }
    }
}
