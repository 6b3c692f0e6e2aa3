/// <summary>
/// Told when a load ends: with the resource's metadata when one load ends, with the manager when all
/// of its loads have.
/// </summary>
public interface ImtLoadListener
{
	void OnLoadDone(ImtLoadable loadable);
}
