/*
 * Exposes GameController tuning values in a panel of input fields: OnEnable copies each current
 * value into its field, each ValueChanged handler parses one field back into
 * GameController.instance, and OnDisable calls SaveGame so edits are handed over when the panel
 * closes. Separate methods also clear the achievements and restore the first-run flags.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZombDrive
{
    public class DevelopmentPanelController : MonoBehaviour
    {
        public InputField engineUpgradeLevelInputField;
        public InputField tireUpgradeLevelInputField;
        public InputField adrenalineTimeUpgradeLevelInputField;
        public InputField shieldUpgradeLevelInputField;
        public InputField fuelTankUpgradeLevelInputField;
        public InputField playerStartPositionInputField;
        public InputField playerInitialHealthInputField;
        public InputField moneyForZombieKillInputField;
        public InputField damageFromRockInputField;
        public InputField damageFromBarrelInputField;
        public InputField damageFromTreeInputField;

        /// <summary>
        /// Fields are filled from live values each time the panel opens, so they show changes made
        /// elsewhere since it was last shown.
        /// </summary>
        void OnEnable()
        {
            engineUpgradeLevelInputField.text = GameController.instance.engineUpgradeLevel.ToString();
            tireUpgradeLevelInputField.text = GameController.instance.tireUpgradeLevel.ToString();
            adrenalineTimeUpgradeLevelInputField.text = GameController.instance.adrenalineTimeUpgradeLevel.ToString();
            shieldUpgradeLevelInputField.text = GameController.instance.shieldUpgradeLevel.ToString();
            fuelTankUpgradeLevelInputField.text = GameController.instance.fuelTankUpgradeLevel.ToString();
            playerStartPositionInputField.text = GameController.instance.playerStartPosition.ToString();
            playerInitialHealthInputField.text = GameController.instance.playerInitialHealth.ToString();
            moneyForZombieKillInputField.text = GameController.instance.moneyForZombieKill.ToString();
            damageFromRockInputField.text = GameController.instance.damageFromRock.ToString();
            damageFromBarrelInputField.text = GameController.instance.damageFromBarrel.ToString();
            damageFromTreeInputField.text = GameController.instance.damageFromTree.ToString();
        }

        public void PlayerStartPositionInputFieldValueChanged()
        {
            // Convert.ToSingle parses with the current culture, so the decimal separator follows
            // the device setting; empty or non-numeric text throws FormatException and the stored
            // value stays as it was.
            GameController.instance.playerStartPosition = System.Convert.ToSingle(playerStartPositionInputField.text);
        }
        public void PlayerInitialHealthInputFieldValueChanged()
        {
            // Convert.ToInt32 accepts only whole numbers, optionally signed; text such as "", "-"
            // or "1.5" throws FormatException and the previous value is kept.
            GameController.instance.playerInitialHealth = System.Convert.ToInt32(playerInitialHealthInputField.text);
        }
        public void MoneyForZombieKillInputFieldValueChanged()
        {
            GameController.instance.moneyForZombieKill = System.Convert.ToInt32(moneyForZombieKillInputField.text);
        }
        public void DamageFromRockInputFieldValueChanged()
        {
            GameController.instance.damageFromRock = System.Convert.ToInt32(damageFromRockInputField.text);
        }
        public void DamageFromBarrelInputFieldValueChanged()
        {
            GameController.instance.damageFromBarrel = System.Convert.ToInt32(damageFromBarrelInputField.text);
        }
        public void DamageFromTreeInputFieldValueChanged()
        {
            GameController.instance.damageFromTree = System.Convert.ToInt32(damageFromTreeInputField.text);
        }
        public void EngineUpgradeLevelInputFieldValueChanged()
        {
            // Upgrade levels are stored as typed, with no range check here, so any integer
            // including a negative one reaches GameController.
            GameController.instance.engineUpgradeLevel = System.Convert.ToInt32(engineUpgradeLevelInputField.text);
        }
        public void TireUpgradeLevelInputFieldValueChanged()
        {
            GameController.instance.tireUpgradeLevel = System.Convert.ToInt32(tireUpgradeLevelInputField.text);
        }
        public void AdrenalineTimeUpgradeLevelInputFieldValueChanged()
        {
            GameController.instance.adrenalineTimeUpgradeLevel = System.Convert.ToInt32(adrenalineTimeUpgradeLevelInputField.text);
        }
        public void ShieldUpgradeLevelInputFieldValueChanged()
        {
            GameController.instance.shieldUpgradeLevel = System.Convert.ToInt32(shieldUpgradeLevelInputField.text);
        }
        public void FuelTankUpgradeLevelInputFieldValueChanged()
        {
            GameController.instance.fuelTankUpgradeLevel = System.Convert.ToInt32(fuelTankUpgradeLevelInputField.text);
        }
        public void ClearAchievements()
        {
            // Replaces the achievements string with an empty one; the change is handed to SaveGame
            // only when OnDisable runs.
            GameController.instance.achievements = string.Empty;
        }
        public void SetFirstTimePlay()
        {
            // Restores the first-run state: both first-time flags true and the adrenaline tutorial
            // marked as not yet shown.
            GameController.instance.firstTimePlay = true;
            GameController.instance.firstTimeChapterPlay = true;
            GameController.instance.adrenalineTutorialShown = false;
        }
        public void SetFirstTimeChapterPlay()
        {
        }
        public void OnDisable()
        {
            // Saving here rather than in each handler means every edit made while the panel was
            // open goes to a single SaveGame call when it is disabled.
            GameController.instance.SaveGame();
        }
    }
}
