using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the squished sphere of a slot: its vertices in a file under persistentDataPath and its
/// scale in PlayerPrefs "Scale"+slot.
/// </summary>
public class Save : MonoBehaviour
{
    public PsoftBody body;

    private string FilePath(int index)
    {
        return Application.persistentDataPath + "/Sphere" + index + ".dat";
    }

    public void SaveMySphere(int index)
    {
        Vector3[] vertices = body.mesh.vertices;
        using (BinaryWriter writer = new BinaryWriter(File.Create(FilePath(index))))
        {
            writer.Write(vertices.Length);
            foreach (Vector3 v in vertices)
            {
                writer.Write(v.x);
                writer.Write(v.y);
                writer.Write(v.z);
            }
        }
        PlayerPrefs.SetFloat("Scale" + index, body.transform.localScale.x);
    }

    /// <summary>
    /// A slot that was never saved leaves the body as it is.
    /// </summary>
    public void LoadMySphere(int index)
    {
        if (!File.Exists(FilePath(index)))
            return;

        using (BinaryReader reader = new BinaryReader(File.OpenRead(FilePath(index))))
        {
            Vector3[] vertices = new Vector3[reader.ReadInt32()];
            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i] = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
            }
            body.mesh.vertices = vertices;
        }
    }
}
