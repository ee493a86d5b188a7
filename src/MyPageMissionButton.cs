/*
 * Fills a my-page slot with either a mission item or a scheduled banner, hiding whichever of the
 * two it is not showing. SetMission loads the mission prefab and hands the user and master data to
 * its MissionItemController. When that item is tapped, it opens the mission window if the reward
 * is unclaimed, or else asks for confirmation before opening the mission's linked window.
 * SetBanner picks the highest-priority current banner schedule and loads its sprite
 * asynchronously.
 */
using System.Linq;
using Revolve.ModelData;
using Revolve.Models;
using UnityEngine;
using UnityEngine.UI;
using Revolve.Utility;
using Revolve.Utility.Resource;
using LANLEDOR.TransitionSystem;

public class MyPageMissionButton : MonoBehaviour
{
    [SerializeField] Window window;

    [SerializeField] Image bannerImage;
    [SerializeField] Assets.Revolve.Scripts.Utility.Prefab.PrefabLoader missionPrefab;

    public void SetMission(UserMissionModelData user, MasterMissionModel model)
    {
        // The mission view takes the banner's place, so the banner is hidden before the prefab is
        // loaded and queried.
        bannerImage.gameObject.SetActive(false);
        missionPrefab.gameObject.SetActive(true);
        missionPrefab.PrefabLoad();

        var view = missionPrefab.GetScript<MissionItemController>();
        view.SetMissionItem(user, model, (master, state) =>
        {
            // Any state other than CompleteNotReceive, compared as an int, goes to the link path;
            // the lambda reads the captured model, not its master argument.
            if (state == (int)MasterMissionModel.MissionState.CompleteNotReceive)
            {
                window.asyncOpenWindow("MissionWindow");
            }
            else
            {
                if (string.IsNullOrEmpty(model.ModelData.LinkWindow))
                {
                    // A mission with no link window does nothing when tapped.
                    return;
                }
                TransitionSystem.openDialog("Dialog/TwoButtonDialog",
                    string.Format("{0}\n今すぐ挑戦しますか？", model.ModelData.Description), false);
                // Bound after the dialog opens, so the linked window opens only once the player
                // confirms.
                TransitionSystem.bindDialogPositiveButton(() =>
                {
                    window.asyncOpenWindow(model.ModelData.LinkWindow);
                }, false);
            }
        });
    }

    public void OnBannerTap()
    {
    }

    /// <summary>
    /// 画像の読み込み
    /// </summary>
    public void SetBanner()
    {
        missionPrefab.gameObject.SetActive(false);

        var models = MasterBannerScheduleModel.GetCurrentModel();
        var imageName = string.Empty;

        if (0 < models.Count)
        {
            // OrderByDescending is stable, so priority ties keep the order GetCurrentModel
            // returned.
            var model = models.OrderByDescending(x => x.ModelData.Priority).First();
            imageName = model.ModelData.BannerImage;
        }

        // This also covers having no current schedule, because imageName then stays empty.
        if (string.IsNullOrEmpty(imageName))
        {
            bannerImage.gameObject.SetActive(false);
            return;
        }

        // The sprite is assigned when the load finishes, not at once.
        bannerImage.gameObject.SetActive(true);
        StartCoroutine(
            AssetBundleHelper.Banner.LoadEvent(imageName, sprite => { bannerImage.sprite = sprite; })
        );
    }

    /// <summary>
    ///     読み込み
    /// </summary>
    private void StartLoad(string imgName)
    {
        // Unlike SetBanner, this never activates the banner object, so the sprite shows only if
        // the banner is already active.
        if (string.IsNullOrEmpty(imgName))
        {
            bannerImage.gameObject.SetActive(false);
            return;
        }

        StartCoroutine(AssetBundleHelper.Banner.LoadEvent(imgName, sprite => { bannerImage.sprite = sprite; }));
    }
}
