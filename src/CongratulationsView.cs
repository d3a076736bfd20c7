/*
 * Declares no behaviour: public fields hold the congratulations screen's widgets and prefab, from
 * timer label and fireworks to share, quit and reward buttons, with a share sprite per platform.
 */
using Assets.Scripts.Shared.Engine.UI;
using Assets.Scripts.Shared.Engine.UI.Controls;
using UnityEngine;

public class CongratulationsView : ViewBase
{
	public UILabel TimerLabel;
	public Transform ViewHolder;
	public GameObject FireworsPrefab;
	public ClickableControl btnShare;
	public GameObject btnQuit;
	public GameObject btnReward;
	public UILabel btnRewardUserLabel;
	public UIButtonColor rewardColor;
	public UITable rewardBtnContentTable;
	public UIWidget rewardBtnBgWidget;
	public UIWidget lifeTimerRewardWidget;
	public GameObject myImagesInappBtn;
	public GameObject CoinsView;
	public GameObject AndroidBtnShareSprite;
	public GameObject IosBtnSHareSprite;
}
