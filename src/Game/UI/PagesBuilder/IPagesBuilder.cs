/*
 * Contract of a pages builder: initialised with arguments, it builds, rebuilds or hidden-builds
 * pages for a picture set, centres an item and shows or hides its view.
 */
using System;
using DLC;

namespace Game.UI.PagesBuilder
{
	public interface IPagesBuilder
	{
		bool IsCanPlay { get; }

		Type BuilderType { get; }

		Action<bool> OnBuildedCallback { get; set; }

		IMainPageItem SelectedPageItem { get; }

		PictureSet BuildedSet { get; }

		UICenterOnChild CenterOnChild { get; }

		void Init(MainBuilderArgsBase args);

		void SetCenterPictureIndex(int centeredPictureIndex);

		void Build();

		void Build(PictureSet pictureSet);

		void BuildHidden(PictureSet pictureSet = null);

		void Rebuild(PictureSet pictureSet);

		void ShowView();

		void ShowViewAnimated();

		void HideView();

		void centerOnItem(int index);

		void Dispose();
	}
}
