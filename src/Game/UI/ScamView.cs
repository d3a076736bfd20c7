/*
 * View fields for a popup with a texture container and close controls; setTexturesStorageVisble
 * pops the current view controller and then sets the storage widget fully opaque.
 */
using Assets.Scripts.Shared.Engine.UI;
using DLC.Scam;
using UnityEngine;

namespace Game.UI {
    public class ScamView : ViewBase {

        public UIWidget TexturesStorage;
        public GameObject TexturePrefab;
        
    	public GameObject btnclose;
    	public GameObject overlay;

        public void setTexturesStorageVisble() {
            NavigationController.PopViewController();
            TexturesStorage.alpha = 1;
        }

    }
}
