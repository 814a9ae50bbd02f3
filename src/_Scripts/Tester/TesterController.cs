/*
 * Keeps its GameObject across scene loads and exposes the TestPopupController found once in Awake;
 * the reference is never looked up again.
 */
using UnityEngine;

namespace Assets._Scripts.Tester
{
    public class TesterController : MonoBehaviour 
    {
        private TestPopupController _testPopupController;

        #region Unity lifecycle
        private void Awake(){
            DontDestroyOnLoad (gameObject); 
            _testPopupController = FindObjectOfType<TestPopupController> (); 
        }
        #endregion

        public TestPopupController TestPopupController{
            get {
                return _testPopupController;
            }
        }
    }
}
