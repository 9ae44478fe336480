namespace Allavo.Infrastructure.WebAPI.Post
{
	// 受け取りAPIの updateSStar の値（0: 更新なし、1: sstarResponse で更新）
	public enum UpdateSStar
	{
		NONE = 0,
	}
}
