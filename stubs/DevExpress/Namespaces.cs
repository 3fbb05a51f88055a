// Stand-in namespaces: WELROFEN.MapsDXNet's files name these DevExpress namespaces in using
// lines but call nothing of theirs; each holds one empty marker so that the namespace exists.
namespace DevExpress.Data { public static class NamespaceMarker { } }
namespace DevExpress.Utils.Menu { public static class NamespaceMarker { } }
namespace DevExpress.XtraEditors { public static class NamespaceMarker { } }
namespace DevExpress.XtraMap.Drawing { public static class NamespaceMarker { } }
