/*
 * Holds template objects for factory labels, gauges, signboards and effects, and hands out active
 * copies of them through static methods. Awake stores the component in a static field and hides
 * its own object. Every static method reads the templates through that field, so the methods work
 * only after this Awake has run and until OnDestroy clears the field.
 */
using UnityEngine;

public class FactoryIconManager : MonoBehaviour
{
    static FactoryIconManager instance;

    [SerializeField]
    GameObject etherLabel;
    [SerializeField]
    GameObject defaultObj;
    [SerializeField]
    GameObject simpleLabel;
    [SerializeField]
    GameObject gageObj;
    [SerializeField]
    GameObject signboardObj;
    [SerializeField]
    GameObject constructionEffect;
    [SerializeField]
    GameObject avatarMachineCreateEffect;

    void Awake()
    {
        instance = this;
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        instance = null;
    }

	void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}

    /// <summary>
    /// Picks a template by machine kind: both ether machines share etherLabel and both tanks share
    /// gageObj. The copy is activated regardless of the template's own active state, and it is
    /// renamed to a fixed name per kind instead of the default clone name.
    /// </summary>
    public static GameObject getPrefabObject(MachineType type)
    {
        string name = string.Empty;
        GameObject returnObj = null;
        switch (type)
        {
            case MachineType.None:
                returnObj = instance.simpleLabel;
                name = "simple Label";
                break;
            case MachineType.Default:
                returnObj = instance.defaultObj;
                name = "factoryMessageLabel";
                break;
            case MachineType.EtherMachine:
                returnObj = instance.etherLabel;
                name = "ethrtButton";
                break;
            case MachineType.DarkEtherMachine:
                returnObj = instance.etherLabel;
                name = "ethrtButton";
                break;
            case MachineType.EtherTank:
                returnObj = instance.gageObj;
                name = "etherTankGage";
                break;
            case MachineType.DarkEtherTank:
                returnObj = instance.gageObj;
                name = "etherTankGage";
                break;
        }

        GameObject instanceObj = Instantiate(returnObj) as GameObject;
        instanceObj.SetActive(true);
        instanceObj.name = name;

        return instanceObj;
    }

    public static GameObject getSignboard()
    {
        GameObject instanceObj = Instantiate(instance.signboardObj) as GameObject;
        instanceObj.SetActive(true);
        return (instanceObj);
    }

    public static GameObject getConstructionEffect()
    {
        GameObject instanceObj = Instantiate(instance.constructionEffect) as GameObject;
        instanceObj.SetActive(true);
        return instanceObj;
    }


    public static GameObject getAvatarMachineEffect()
    {
        GameObject instanceObj = Instantiate(instance.avatarMachineCreateEffect) as GameObject;
        instanceObj.SetActive(true);
        return instanceObj;
    }
}
