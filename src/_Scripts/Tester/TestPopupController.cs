/*
 * Debug helper that shows one popup per Show call, moving through ten popup kinds in a fixed order
 * and starting over. It finds the PopupController once in Awake and passes fixed sample values to
 * popups that need numbers.
 */
using Assets._Scripts.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._Scripts.Tester
{
    public class TestPopupController : MonoBehaviour 
    {
        private PopupController _popupController; 
        private int _testPopupNumber;
        #region Unity lifecycle
        private void Awake(){
            _popupController = FindObjectOfType<PopupController>(); 
        }
        #endregion
        public void Show(){
            // _testPopupNumber selects the popup: 0 is cross promo and 9 is purchase coins. The
            // default branch shows the rate popup and resets to 0, which the increment below turns
            // into 1.
            switch(_testPopupNumber){
                case 0:
                    _popupController.ShowPopupCrossPromo();
                    break;
                case 1:
                    _popupController.ShowPopupRevive (33);
                    break;
                case 2:
                    _popupController.ShowPopupLevelFailed (33, 33);
                    break;
                case 3:
                    _popupController.ShowPopupLevelWin (33);
                    break;
                case 4:
                    _popupController.ShowPopupPremium();
                    break;
                case 5:
                    _popupController.ShowPopupTutorialEnd();
                    break;
                case 6:
                    _popupController.ShowPopupTutorialHedgehogJump();
                    break;
                case 7:
                    _popupController.ShowPopupRate();
                    break;
                case 8:
                    _popupController.ShowPopupSettings();
                    break;
                case 9:
                    _popupController.ShowPopupPurchaseCoins();
                    break;
                default:
                    _popupController.ShowPopupRate();
                    _testPopupNumber = 0;
                    break;
            }

            // Advances after each show and wraps from 10 back to 0, so the eleventh call shows
            // cross promo again.
            _testPopupNumber++;
            if (_testPopupNumber > 9) {
                _testPopupNumber = 0;
            }
        }
    }
}
