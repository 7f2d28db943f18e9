using UnityEngine;
using System.Collections.Generic;
/***
 * Class which shows the 3d models of the items that can
 * be bought in the shop
 * */
public class VisorElement3D : MonoBehaviour
{
    /***
     * Private Field which indicates the table of
     * the gameObject that will be the places to put
     * the model of the 3d elements of the shop
     * */
    private Dictionary<string,Transform> elementsTable;
    /***
     * Private checker Field which indicates if the instance
     * of this component here has been initialized
     * */
    private bool initialized = false;

    /***
     * Private Local game Object reference
     * whose value is the clone 3D model of the
     * item of the shop panel that's selected
     * */
    private GameObject elementModel;
    /***
     * Private Field which indicates the list of the
     * element that the table must have
     * */
    private string[] listObject = new string[]{"3Dgui",
        "3Dgui_enemySizeBig",
        "3Dgui_enemySizeMedium",
        "3Dgui_enemySizeSmall",
        "3Dgui_enemySpecialBrujo",
        "3Dgui_enemySpecialFraile",
        "3Dgui_enemyFinal",
        
        "3Dgui_tower",
        "3Dgui_towerTypeFire",
        
        "3Dgui_strategic",
        "3Dgui_strategicBarricade",
        "3Dgui_potion",
		"3Dgui_potion_damage",

        "3Dgui_bracer",
        "3Dgui_bow",
        "3Dgui_bowSizeBig",
        "3Dgui_bowSizeMedium",
        "3Dgui_bowSizeSmall",
        "3Dgui_arrow"
    };

    /***
     * Awake method
     * */
    void Awake()
    {
        // Build the table early so that GetModel works on first use. GetModel also initialises
        // lazily if it is called first.
        useGUILayout = false;
        if (!initialized)
        {
            init();
        }
    }/*Fin del método Awake()*/

    /***
     * Private init method of the component
     * @return void
     * */
    private void init()
    {
        elementsTable = new Dictionary<string, Transform>();
        foreach(string currentObj in listObject)
        {
            // Each name must be a direct child of this object. A missing child is stored as null
            // and only fails when it is used. A duplicate name in listObject would throw in Add.
            Transform tranform2Add = transform.FindChild(currentObj);
            elementsTable.Add(currentObj, tranform2Add);
        }
        initialized = true;
    }/*Fin del método init()*/
    /***
     * Method which return the 3D model of the received element
     * @parameter item : game item selected in the shop to obtaint his model
     * @return GameObject model of the element received
     * */
    public GameObject GetModel(GameObject item)
    {
        // Covers GetModel being called before Awake, for example on an inactive object.
        if (!initialized)
        {
            init();
            initialized = true;
        }

        Transform objetcTransform = GetElementTransform(item);

        if (item.GetComponent<Bracer>() != null)
        {
            // Bracers preview only their "Model_DER" child. Scale is the anchor's scale times the
            // model's own x scale. For example, an anchor of (2,2,2) with a model x scale of 0.5
            // gives (1,1,1).
            elementModel = (GameObject)GameObject.Instantiate(item.transform.Find("Model_DER").gameObject, objetcTransform.transform.position, objetcTransform.rotation);
            Vector3 escala = (objetcTransform.localScale) * elementModel.transform.localScale.x;
            elementModel.transform.localScale = escala;
        }
        else if (item.GetComponent<EnemyIAController>() != null)
        {

            // The final boss previews the "Model_Lich" child and loops its walk animation. Other
            // enemies use "Model" unscaled.
            if (item.GetComponent<EnemyIAController>().type == EnemyIAController.ENEMY_TYPE.FINAL_BOSS)
            {
                elementModel = (GameObject)GameObject.Instantiate(item.transform.Find("Model_Lich").gameObject, objetcTransform.transform.position, objetcTransform.rotation);
                Vector3 escala = (objetcTransform.localScale) * elementModel.transform.localScale.x;
                elementModel.transform.localScale = escala;
                elementModel.animation.CrossFade("Ciclo_Caminar_Lich");
            }
            else
            {
                elementModel = (GameObject)GameObject.Instantiate(item.transform.Find("Model").gameObject, objetcTransform.transform.position, objetcTransform.rotation);
            }
            foreach (Renderer currentRenderer in elementModel.GetComponentsInChildren<Renderer>())
            {
                // This writes to sharedMaterial, so the value changes on the material asset shared
                // by every object using it, not only on the clone.
                currentRenderer.sharedMaterial.SetFloat("_HemisphereAmount", 1);
            }
        }
        else
        {

            elementModel = (GameObject)GameObject.Instantiate(item.transform.Find("Model").gameObject, objetcTransform.transform.position, objetcTransform.rotation);

            // Enemy items always take the branch above. Here this check never succeeds.
            if (item.GetComponent<EnemyIAController>() != null)
            {
                foreach (Renderer currentRenderer in elementModel.GetComponentsInChildren<Renderer>())
                {
                    currentRenderer.sharedMaterial.SetFloat("_HemisphereAmount", 1);
                }
            }

            else if (item.GetComponent<Towers>() != null)
            {
                foreach (Renderer currentRenderer in elementModel.GetComponentsInChildren<Renderer>())
                {
                    currentRenderer.sharedMaterial.SetFloat("_HemisphereAmount", 1);
                }
            }

            else if (item.GetComponent<StrategicObject>() != null)
            {
                Vector3 escala = (objetcTransform.localScale) * elementModel.transform.localScale.x;
                elementModel.transform.localScale = escala;
            }

            else if (item.GetComponent<Potion>() != null)
            {
				// HEALTH copies the anchor's scale directly. Other potions also multiply by the
				// model's x scale.
				if(item.GetComponent<Potion>().type == Potion.TYPE.HEALTH)
				{
					elementModel.transform.localScale = (objetcTransform.localScale);
				}
				else
				{
					Vector3 escala = (objetcTransform.localScale) * elementModel.transform.localScale.x;
					elementModel.transform.localScale = escala;
				}
            }
        }

        // Each call makes a new clone and overwrites the previous reference. Removing earlier
        // clones is left to the caller.
        return elementModel;
    }/*Fin del método GetModel()*/

    /***
     * Method which returns the transform component of
     * the game object of the element received
     * @param item : game object item to obtain the transform component
     * @return transform model of the element received
     * */
    private Transform GetElementTransform(GameObject item)
    {

        // Enemies are matched by GetClass() text. A SPECIAL enemy whose type is neither Brujo nor
        // Fraile falls through to the generic "3Dgui" anchor.
        if (item.GetComponent<EnemyIAController>() != null)
        {
            EnemyIAController enemyIA = item.GetComponent<EnemyIAController>();
            string currentEnemyType = enemyIA.GetClass();
            if (currentEnemyType.Equals("BIG"))
            {
                return elementsTable["3Dgui_enemySizeBig"];
            }
            else if (currentEnemyType.Equals("MEDIUM"))
            {
                return elementsTable["3Dgui_enemySizeMedium"];
            }
            else if (currentEnemyType.Equals("SMALL"))
            {
                return elementsTable["3Dgui_enemySizeSmall"];
            }
            else if (currentEnemyType.Equals("SPECIAL"))
            {
                currentEnemyType = enemyIA.type.ToString();
                if (currentEnemyType.Equals("SPECIAL_BRUJO"))
                {
                    return elementsTable["3Dgui_enemySpecialBrujo"];
                }
                else if (currentEnemyType.Equals("SPECIAL_FRAILE"))
                {
                    return elementsTable["3Dgui_enemySpecialFraile"];
                }
            }
            else if (currentEnemyType.Equals("FINAL"))
            {
                return elementsTable["3Dgui_enemyFinal"];
            }
            else
            {
                return elementsTable["3Dgui"];
            }
        }
        else if (item.GetComponent<Towers>() != null)
        {
            string currentTowerType = item.GetComponent<Towers>().GetClass();
            if (currentTowerType.Equals("FIRE"))
            {
                return elementsTable["3Dgui_towerTypeFire"];
            }
            else
            {
                return elementsTable["3Dgui_tower"];
            }
        }
        else if (item.GetComponent<StrategicObject>() != null)
        {
            StrategicObject.TYPE currentStrategiType = item.GetComponent<StrategicObject>().type;
            switch (currentStrategiType)
            {
                case StrategicObject.TYPE.SANDWICH:
                    {
                        return elementsTable["3Dgui_strategicBarricade"];
                    }
                default:
                    return elementsTable["3Dgui_strategic"];
            }
        }
        else if (item.GetComponent<Potion>() != null)
        {
            if (item.GetComponent<Potion>().type == Potion.TYPE.HEALTH)
            {
                return elementsTable["3Dgui_potion"];
            }
            else {
                return elementsTable["3Dgui_potion_damage"];
            }
        }
        else if (item.GetComponent<Bracer>() != null)
        {
            return elementsTable["3Dgui_bracer"];
        }
        else if (item.GetComponent<Bow>() != null)
        {
            // An unknown bow size uses the generic bow anchor.
            Bow.BOWSIZE currentBowSize = item.GetComponent<Bow>().GetBowSize();
            switch (currentBowSize)
            {
                case Bow.BOWSIZE.BIG:
                    return elementsTable["3Dgui_bowSizeBig"];
                case Bow.BOWSIZE.MEDIUM:
                    return elementsTable["3Dgui_bowSizeMedium"];
                case Bow.BOWSIZE.SMALL:
                    return elementsTable["3Dgui_bowSizeSmall"];
                default:
                    return elementsTable["3Dgui_bow"];
            }
        }
        else if (item.GetComponent<Arrow>() != null)
        {
            return elementsTable["3Dgui_arrow"];
        }
        // Any item with none of the known components uses the generic anchor.
        return elementsTable["3Dgui"];
    }/*Fin del método GetElementTransform*/
    /***
     * Method to set the Back_Face_Culling_Shader property 
     * @param obj : gameObject to configurate the back face culling
     * @return void
     * */
    private void SetBackFaceCulling(GameObject obj)
    {
        if (obj.renderer != null)
        {
            // Shader.Find returns null if "Custom/BackFaceCulling" is not included in the build.
            // Like the loops below, this changes shared materials.
            obj.renderer.sharedMaterial.shader = Shader.Find("Custom/BackFaceCulling");
        }
        foreach (MeshRenderer renderer in obj.GetComponentsInChildren<MeshRenderer>())
        {
            renderer.sharedMaterial.shader = Shader.Find("Custom/BackFaceCulling");
        }
        foreach (SkinnedMeshRenderer skinMeshRenderer in obj.GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            skinMeshRenderer.sharedMaterial.shader = Shader.Find("Custom/BackFaceCulling");
        }
    }/*Fin del método SetBackFaceCulling()*/

    /***
     * Destroy game method
     * */
    void OnDestroy()
    {
    }/*Fin del método OnDestroy()*/
}/*Fin de la clse VisorElement3D*/
