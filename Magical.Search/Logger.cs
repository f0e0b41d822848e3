using System;

using Prirolin.SharePoint;

using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Diagnostics;
using Microsoft.SharePoint.Utilities;

namespace Magical.Search
{
    /// <summary>
    /// Each value becomes the category id in ProvideAreas and each name the category name, so keep
    /// values unique and non-negative.
    /// </summary>
    public enum Category : int
    {
        /// <summary>
        /// None has the lowest value, so Enum.GetNames lists it first and it is the first category
        /// added to the area.
        /// </summary>
        None = 0,

        // Deploy/Undeploy/Activate/Deactivate code area
        Deployment = 100,

        // Console and Manager code area
        Administration = 200,

        // Create code area
        Provisioning = 300,

        // Update code area
        Configuration = 400,

        // WebPart code area
        WebPart = 500,
    }

    /// <summary>
    /// ログ出力コンポーネントです。
    /// </summary>
    public class Logger : DiagnosticsService<Category>
    {
        /// <summary>
        /// ログ出力エリアを取得します。
        /// </summary>
        public override string DiagnosticsAreaName
        {
            get
            {
                // ProvideAreas registers the area under this name and every category lookup uses
                // it, so it must stay constant.
                return "Magical Search";
            }
        }

        /// <summary>
        /// SPDiagnosticsServiceBase クラスの新しいインスタンスを初期化します。
        /// </summary>
        public Logger()
            : base()
        {
        }

        /// <summary>
        /// SPDiagnosticsServiceBase クラスの新しいインスタンスを初期化します。
        ///	パラメーターで指定した SPFarm は、診断情報への書き込みに使用されます。
        /// </summary>
        /// <param name="name">成功イベントと失敗イベントを識別するために使用される一時的な名前。</param>
        /// <param name="farm">ログ情報を書き込む対象 SharePoint ファーム。</param>
        public Logger(string name, SPFarm farm)
            : base(name, farm)
        {
        }

        /// <summary>
        /// インスタンスを取得します。
        /// </summary>
        public static Logger L
        {
            get
            {
                // Resolved on every access rather than cached in a field.
                return SPDiagnosticsServiceBase.GetLocal<Logger>();
            }
        }
	}
}
