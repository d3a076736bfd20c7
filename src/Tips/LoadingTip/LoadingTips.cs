/*
 * When the component starts, a coroutine puts one random tip from LoadingTipsManager into
 * TipsLabel and then waits TipOnScreenDuration seconds. The label keeps that tip until something
 * else changes it.
 */
using UnityEngine;
using System.Collections;

namespace Tips.LoadingTip
{
    public class LoadingTips : MonoBehaviour
    {
        public UILabel TipsLabel;

        public float TipOnScreenDuration = 2f;

        void Start()
        {
            StartCoroutine(StartShowTips());
        }

        private IEnumerator StartShowTips()
        {
            TipsLabel.text = LoadingTipsManager.GetRandomTip();
            yield return new WaitForSeconds(TipOnScreenDuration);
        }

        private void OnDisable()
        {
            StopCoroutine(StartShowTips());
        }
    }
}
