/*
 * Drag-to-deploy for an in-game unit button. SetInfo picks the layer and deployment zone the unit
 * may target. The drag handlers show the zone and an icon that follows the pointer, tinted by
 * whether it is over a valid collider. Releasing over one calls DeployUnitDefend at the hit point.
 * Camera panning is off for the length of the drag. SetInfo must run before the first drag,
 * because OnBeginDrag uses goZoneDeploy.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UiDragAndDrop : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public InGameUnitButton inGameUnitButton;
    [SerializeField] private LayerMask turrentAndFenceLayerMask = 512;
    [SerializeField] private LayerMask spellZoneLayerMask = 2048;

    private GameObject m_DraggingIcon;
    private IconDrag iconDrag;
    private Vector3 posDeploy;

    private bool isDeployable;
    private PlayerControl playerControl;
    private CameraPanIngame camPanIngame;
    private RaycastHit2D hit;
    private LayerMask layerMaskCheck;
    private GameObject goZoneDeploy;
    private float radiusEffect;
    private float maxYDrag;

    private void Start()
    {
        playerControl = SingletonMono<PlayerControl>.instance;
        camPanIngame = Camera.main.GetComponent<CameraPanIngame>();
        maxYDrag = SingletonMono<SceneConfig>.instance.maxYDrag;

    }

    public void SetInfo(ClassType classType, float radiusEffect = 1f)
    {
        this.radiusEffect = radiusEffect;
        switch (classType)
        {
            // Turrets and fences share one mask and zone; every other class uses the spell mask
            // and zone.
            case ClassType.Turret:
            case ClassType.Fence:
                layerMaskCheck = turrentAndFenceLayerMask;
                goZoneDeploy = SingletonMono<SceneConfig>.instance.goFenceZoneDeploy;
                break;
            default:
                layerMaskCheck = spellZoneLayerMask;
                goZoneDeploy = SingletonMono<SceneConfig>.instance.goSpellZoneDeploy;
                break;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        goZoneDeploy.SetActive(true);
        camPanIngame.isDisable = true;
        // The icon is loaded once and reused, and it stays hidden until the first OnDrag.
        if (m_DraggingIcon == null)
        {
            m_DraggingIcon = Instantiate(Resources.Load("Ingame/IconDrag", typeof(GameObject))) as GameObject;
            iconDrag = m_DraggingIcon.GetComponent<IconDrag>();
            m_DraggingIcon.SetActive(false);
        }

        iconDrag.trans.position = new Vector2(2, -2);
    }

    public void OnDrag(PointerEventData data)
    {
        if (m_DraggingIcon != null)
        {
            isDeployable = false;

            if(!m_DraggingIcon.activeSelf)
            {
                m_DraggingIcon.SetActive(true);
            }

            // A zero-direction 2D raycast reports a collider under the pointer on the chosen mask.
            // The pointer position comes from Input.mousePosition, not from the event data.
            hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 10, layerMaskCheck);

            if (hit.collider != null)
            {
                isDeployable = true;
                posDeploy = hit.point;
            }

            Vector2 setPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Because the lower bound equals the value, the clamp only caps y at maxYDrag, while x
            // follows the pointer freely.
            iconDrag.trans.position = new Vector2(setPos.x, Mathf.Clamp(setPos.y, setPos.y, maxYDrag));

            iconDrag.SetState(isDeployable);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        goZoneDeploy.SetActive(false);
        if (m_DraggingIcon != null)
        {
            m_DraggingIcon.SetActive(false);
        }

        // isDeployable holds the result of the last OnDrag. A unit deploys only if the final drag
        // frame was over a valid target, at that frame's hit point.
        if (isDeployable)
        {
            inGameUnitButton.DeployUnitDefend(posDeploy);
        }

        camPanIngame.isDisable = false;

    }
}
