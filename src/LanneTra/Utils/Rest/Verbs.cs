/*
 * Lists request verbs for REST calls, named after HTTP methods.
 */
namespace LanneTra.Utils.Rest
{
  public enum Verbs { PUT, GET, POST, PATCH, DELETE, CREATE, HEAD }
}
