namespace DevExpress.Data.Helpers { }
namespace DevExpress.Services { }
namespace DevExpress.Utils { }
namespace DevExpress.XtraPrinting.Drawing { }
