/// <summary>
/// Something that loads resources: one resource's metadata, or a manager of many.
/// </summary>
public interface ImtLoadable
{
}
