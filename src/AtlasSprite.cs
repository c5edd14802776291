/*
 * Shows a named sprite from a texture atlas by assigning a prebuilt mesh. Each atlas's XML data,
 * loaded from Resources under mAssetFolder, maps sprite names to mesh asset paths; ApplyMesh looks
 * up the name, loads that mesh and assigns it to the MeshFilter. Parsed documents and loaded
 * meshes sit in static dictionaries shared by all instances, so each is loaded once. SetAtlas
 * switches the material and loads the new atlas's data.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class AtlasSprite : MonoBehaviour 
{
    private Material m_Material;
    private MeshRenderer m_MeshRenderer;
    private MeshFilter m_MeshFilter;
    
    public string m_SpriteName;
    private string m_AtlasName;

    public static string mAssetFolder = "Resources/Atlases";

    /// <summary>
    /// Meshes are keyed by the atlas name and sprite name joined with no separator, and documents
    /// by the atlas name alone.
    /// </summary>
    static private Dictionary<string, Mesh> mLoadedMeshes = new Dictionary<string, Mesh>();
    static private Dictionary<string, XmlDocument> mDocDataFiles = new Dictionary<string, XmlDocument>();

    void Awake()
    {
        m_MeshRenderer = GetComponent<MeshRenderer>();
        m_MeshFilter = GetComponent<MeshFilter>();

        m_Material = m_MeshRenderer.sharedMaterial;

        // The atlas name comes from the material's texture name, which must match the folder and
        // file names built in GetAtlasDataFileForName.
        m_AtlasName = m_Material.mainTexture.name;

        GetDoc(m_AtlasName);
    }

    private static XmlDocument GetDoc(string atlasName)
    {
        XmlDocument doc = null;

        // A failed load still caches an empty document, so later lookups for that atlas do not
        // reload and instead fail the DocumentElement check in ApplyMesh.
        if (!mDocDataFiles.TryGetValue(atlasName, out doc))
        {
            doc = AtlasSprite.GetAtlasDataFileForName(atlasName);
            mDocDataFiles.Add(atlasName, doc);
        }

        return doc;

    }
    public void SetAtlas(string atlasName)
    {
        Material mat = AtlasSprite.GetAtlasMaterialForName( atlasName );
        if( mat != null )
        {
            if( m_MeshRenderer == null )
            {
                m_MeshRenderer = GetComponent<MeshRenderer>();
            }
        
            m_MeshRenderer.sharedMaterial = mat;
            
            // Atlas data is fetched again only when the new material's texture name differs from
            // the current atlas name.
            if( m_AtlasName != m_MeshRenderer.sharedMaterial.mainTexture.name )
            {
                m_AtlasName = m_MeshRenderer.sharedMaterial.mainTexture.name;
                
                GetDoc(m_AtlasName);
            }
        }
    }

    public void ApplyMesh(string spriteName)
    {
        m_SpriteName = spriteName;
        ApplyMesh();
    }
    public void ApplyMesh()
    {
        if (m_MeshRenderer == null)
        {
            m_MeshRenderer = GetComponent<MeshRenderer>();
        }

        if (m_MeshFilter == null)
        {
            m_MeshFilter = GetComponent<MeshFilter>();
        }

        if (string.IsNullOrEmpty(m_AtlasName))
        {
            // This fallback uses the material's own name, whereas Awake and SetAtlas use its
            // texture's name.
            m_AtlasName = m_MeshRenderer.sharedMaterial.name;
        }

        Mesh mesh = null;

        string key = m_AtlasName + m_SpriteName;

        if (mLoadedMeshes.TryGetValue(key, out mesh))
        {
            m_MeshFilter.sharedMesh = mesh;
            return;
        }
        else
        {
            XmlDocument xmlDoc = GetDoc(m_AtlasName);
            if (xmlDoc != null && xmlDoc.DocumentElement != null)
            {
                // Finds a Sprite child of the root whose Name attribute equals m_SpriteName, and
                // only the first match is used.
                if (xmlDoc.DocumentElement.SelectSingleNode("Sprite[@Name='"+ m_SpriteName + "']") != null)
                {
                    string meshName = xmlDoc.DocumentElement.SelectSingleNode("Sprite[@Name='" + m_SpriteName + "']").Attributes["Mesh"].Value.ToString();
                    // For example, "Assets\Resources\Atlases\Ui\Button.asset" becomes
                    // "Atlases/Ui/Button", the extensionless path relative to Resources that
                    // Resources.Load expects. The Mesh attribute must contain a dot, otherwise
                    // Substring is given a length of -1 and throws.
                    meshName = meshName.Substring(0, meshName.LastIndexOf("."));
                    meshName = meshName.Replace("\\", "/");

                    meshName = meshName.Replace("Assets/Resources/", string.Empty);

                    mesh = Resources.Load(meshName) as Mesh;
                    if (mesh != null)
                    {
                        m_MeshFilter.sharedMesh = mesh;

                        mLoadedMeshes.Add(key, mesh);
                        return;
                    }
                    else
                    {
                        Debug.LogError("Failed to load mesh '" + meshName + "'");
                    }
                }
                else
                {
                    Debug.LogError("Could not find m_SpriteName '" + m_SpriteName + "'");
                }
            }
            else
            {
                Debug.LogError("Failed to load data for '" + m_AtlasName + "'");
            }
        }
    }

	void Start () 
	{

	}
	
	void Update () 
	{

	}

    public static XmlDocument GetAtlasDataFileForName(string atlasName)
    {
        XmlDocument doc = new XmlDocument();
        // With no resolver, the document does not fetch external DTDs or entities while parsing.
        doc.XmlResolver = null;

        // For example, atlas "Ui" gives "Resources/Atlases/Ui/Ui_Data", then "Atlases/Ui/Ui_Data"
        // once every "Resources/" is removed.
        string xmlFile = mAssetFolder + "/" + atlasName + "/" + atlasName + "_Data";
        xmlFile = xmlFile.Replace("\\", "/");
        xmlFile = xmlFile.Replace("Resources/", string.Empty);
        
        TextAsset ta = Resources.Load(xmlFile) as TextAsset;
        if (ta != null)
        {
            doc.LoadXml(ta.text);
        }
        else
        {
            Debug.LogError("xmlFile '" + xmlFile + "' is null");
        }

        return doc;
    }

    public static Material GetAtlasMaterialForName(string atlasName)
    {
        // Resources.Load takes paths without extensions, e.g. "Atlases/Ui/Ui".
        string materialFile = mAssetFolder + "/" + atlasName + "/" + atlasName;
        materialFile = materialFile.Replace("\\", "/");
        materialFile = materialFile.Replace("Resources/", string.Empty);
        
        // Returns null when no material exists at the path, and SetAtlas then leaves everything
        // unchanged.
        return Resources.Load(materialFile) as Material;
    }
}
