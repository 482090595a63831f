using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stage chooser: one entry per stage of the config, made on the first show and refreshed on
/// the later ones. When it closes, the home view's stage labels are refreshed, so a stage entered
/// or a reward claimed shows there.
/// </summary>
public class ChooseStageDialog : BaseDialog
{
    [SerializeField] private StageDetail prefabStageDetail;
    [SerializeField] private RectTransform rectContent;

    private readonly List<StageDetail> listStageDetail = new List<StageDetail>();
    private HomeView homeView;

    public override void Setup(DialogParam param)
    {
        homeView = ((ChooseStageDialogParam)param).homeView;
        if (listStageDetail.Count == 0)
        {
            foreach (ConfigStageRecord stage in ConfigManager.configStage.records)
            {
                StageDetail stageDetail = Instantiate(prefabStageDetail, rectContent);
                stageDetail.Setup(stage, Resources.Load<Sprite>("Image/Stage/stage_" + stage.id));
                listStageDetail.Add(stageDetail);
            }
        }
        else
        {
            listStageDetail.ForEach(stageDetail => stageDetail.RefreshInfo());
        }
    }

    private void OnDisable()
    {
        if (homeView != null)
            homeView.OnChangeStage();
    }

    public void OnClose()
    {
        SingletonMono<DialogManager>.instance.HideDialog(index);
    }

    public override void OnBackAndroid()
    {
        OnClose();
    }
}
