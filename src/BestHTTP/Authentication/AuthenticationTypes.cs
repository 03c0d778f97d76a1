/*
 * Authentication schemes a request can use: Basic, Digest, or Unknown as 0.
 */
namespace BestHTTP.Authentication {
	public enum AuthenticationTypes {
		Unknown,
		Basic,
		Digest
	}
}
