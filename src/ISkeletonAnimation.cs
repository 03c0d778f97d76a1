/// <summary>
/// Callback signature and interface for Spine skeleton animations that expose bone-update events
/// and LateUpdate.
/// </summary>
public delegate void UpdateBonesDelegate( SkeletonRenderer skeletonRenderer );

public interface ISkeletonAnimation {
	event UpdateBonesDelegate UpdateLocal;
	event UpdateBonesDelegate UpdateWorld;
	event UpdateBonesDelegate UpdateComplete;
	void LateUpdate();
	Spine.Skeleton Skeleton { get; }
}
