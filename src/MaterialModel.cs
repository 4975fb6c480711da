/*
 * Holds one stack of material: its id, class and count, all set in the constructor and read-only
 * outside the class.
 */
using Braredex.Vikings.Server.API;

public class MaterialModel
{
    public MaterialModel(int materialId, MaterialClassType material, int count)
    {
        MaterialId = materialId;
        Material = material;
        Count = count;
    }

    public MaterialClassType Material { get; private set; }
    public int MaterialId { get; private set; }
    public int Count { get; private set; }
}
