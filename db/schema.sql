-- Tables of the inventory data layer (SQL Server).

CREATE TABLE tbAccSystem (
    AccSystemId int NOT NULL PRIMARY KEY,
    AccSystem varchar(50) NULL
)
GO

CREATE TABLE tbBrand (
    BrandID int NOT NULL PRIMARY KEY,
    Brand varchar(100) NULL
)
GO

CREATE TABLE tbConfigurableListOption (
    ListOptionId bigint NOT NULL PRIMARY KEY,
    Description varchar(250) NULL
)
GO

CREATE TABLE tbDailyStockBalance (
    EntityID bigint NOT NULL,
    BusinessDay datetime NOT NULL,
    ItemId bigint NOT NULL,
    PurchaseExclReturnsValue money NULL,
    PurchaseExclReturnsQty float NULL,
    PurchaseReturnsValue money NULL,
    PurchaseReturnsQty float NULL,
    TransferInValue money NULL,
    TransferInQty float NULL,
    TransferOutValue money NULL,
    TransferOutQty float NULL,
    BOMMakeValue money NULL,
    BOMMakeQty float NULL,
    BOMUseValue money NULL,
    BOMUseQty float NULL,
    SalesValue money NULL,
    SalesQty float NULL,
    WasteValue money NULL,
    WasteQty float NULL,
    SamplingValue money NULL,
    SamplingQty float NULL,
    OtherAdjustValue money NULL,
    OtherAdjustQty float NULL,
    DispatchValue money NULL,
    DispatchQty float NULL,
    ClosingStockValue money NULL,
    ClosingStockQty float NULL,
    FinishedWasteValue money NULL,
    FinishedWasteQty float NULL,
    PRIMARY KEY (EntityID, BusinessDay, ItemId)
)
GO

CREATE TABLE tbDLPSDisplay (
    DLPSDisplayId bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    EntityId bigint NULL,
    BusinessDate datetime NULL,
    Version smallint NULL
)
GO

CREATE TABLE tbDLPSDisplayItem (
    DLPSDisplayItemId bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    EntityId bigint NULL,
    BusinessDate datetime NULL,
    ProductionItemId bigint NULL,
    Alias varchar(100) NULL,
    Interval float NULL,
    PieceCountBatchSize int NULL,
    BatchValueText varchar(100) NULL,
    PanCountText varchar(100) NULL,
    DisplayColor varchar(50) NULL,
    SortOrder int NULL,
    LeadupSeconds int NULL,
    TimeOnDisplay datetime NULL,
    TimeOffDisplay datetime NULL,
    PreAssemblyValue varchar(100) NULL,
    DisplayItemTypeId smallint NULL,
    SalesItemId bigint NULL
)
GO

CREATE TABLE tbEntity (
    EntityID bigint NOT NULL PRIMARY KEY,
    Entity varchar(100) NULL,
    EntityTypeID int NULL,
    OwnerEntityID bigint NULL,
    Status varchar(20) NULL,
    StoreNumber varchar(20) NULL,
    GlobalStoreNumber varchar(20) NULL,
    City varchar(100) NULL,
    EntityOwnershipID bigint NULL
)
GO

CREATE TABLE tbEntityAccSystemVendorMapping (
    VendorID bigint NOT NULL,
    AccSystemId int NOT NULL,
    AccountName varchar(100) NULL,
    AccountNumber varchar(50) NULL,
    PRIMARY KEY (VendorID, AccSystemId)
)
GO

CREATE TABLE tbEntityDailyStockBalance (
    EntityID bigint NOT NULL PRIMARY KEY,
    LastBusinessDay datetime NULL,
    LastSentBusinessDay datetime NULL,
    BlockedUntilBusinessDay datetime NULL
)
GO

CREATE TABLE tbEntityItem (
    EntityID bigint NOT NULL,
    ItemID bigint NOT NULL,
    InventoryUnitCost money NULL,
    InUse int NULL,
    IntroductionDate datetime NULL,
    DiscontinueDate datetime NULL,
    ForecastSimilarItemID bigint NULL,
    DistributorID bigint NULL,
    SalesUnitPrice money NULL,
    SpotCheck bit NULL,
    Waste int NULL,
    StocktakeSortOrder int NULL,
    VarianceCheck bit NULL,
    LastPriceChange datetime NULL,
    LastPriceChangeUpdatedBy varchar(50) NULL,
    ApplyPriceChangeToPOS bit NULL,
    AverageCost money NULL,
    LastCost money NULL,
    LastPurchaseDate datetime NULL,
    LastVendor varchar(50) NULL,
    StandardCost money NULL,
    LastSalesDate datetime NULL,
    LastSalesReturnDate datetime NULL,
    LastPurchaseReturnDate datetime NULL,
    SafetyStockNumber float NULL,
    SafetyStockAutoCalc bit NULL,
    SafetyStockUnit varchar(50) NULL,
    CountTypeDefault int NULL,
    CountTypeSpecific int NULL,
    AutoOrderTypeID int NULL,
    CostChangeUpdate bit NULL,
    SortOrder int NULL,
    ClearProduction bit NULL,
    EasyOrderFlag bit NULL,
    PerformStockCount bit NULL,
    ReportingUnitID bigint NULL,
    StocktakeUnit1ID bigint NULL,
    StocktakeUnit2ID bigint NULL,
    StocktakeUnit4ID bigint NULL,
    LastAuthoriseOrderQty float NULL,
    LastAuthoriseOrderDate datetime NULL,
    RestrictedOrder bit NULL,
    Transferable bit NULL,
    OrderCategoryID bigint NULL,
    LastTransferDate datetime NULL,
    LastStockAdjustDate datetime NULL,
    LastStockCountDate datetime NULL,
    UPT float NULL,
    UPTAutoCalc bit NULL,
    UPTQty float NULL,
    NewItemForCountLocation bit NULL,
    ReceiveUnitID bigint NULL,
    DisableCountStkUnit1 bit NULL,
    DisableCountStkUnit2 bit NULL,
    DisableCountStkInvUnit bit NULL,
    DisableCountStkUnit4 bit NULL,
    CanSample bit NULL,
    AutoStockCount bit NULL,
    ItemState varchar(50) NULL,
    ZeroLineOnDeliveryFlag bit NULL,
    Locked int NULL,
    TaxableFlag bit NULL,
    TaxCodeID bigint NULL,
    TaxEffectiveFrom datetime NULL,
    TaxDiscontinueFrom datetime NULL,
    PRIMARY KEY (EntityID, ItemID)
)
GO

CREATE TABLE tbEntityItemCost (
    EntityItemCostID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    EntityID bigint NULL,
    ItemID bigint NULL,
    CostChangeDate datetime NULL,
    InventoryUnitCost money NULL
)
GO

CREATE TABLE tbEntityItemDailyStockBalance (
    EntityID bigint NOT NULL,
    ItemID bigint NOT NULL,
    LastBusinessDay datetime NULL,
    LastSentCorrectionBusinessDay datetime NULL,
    PRIMARY KEY (EntityID, ItemID)
)
GO

CREATE TABLE tbEntityLocation (
    EntityLocationID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    EntityID bigint NULL,
    Location varchar(100) NULL,
    IsActive bit NULL,
    LocationType varchar(50) NULL
)
GO

CREATE TABLE tbEntityLocationItem (
    EntityLocationID bigint NOT NULL,
    ItemID bigint NOT NULL,
    TravelPath int NULL,
    PRIMARY KEY (EntityLocationID, ItemID)
)
GO

CREATE TABLE tbEntityOwnership (
    EntityOwnershipID bigint NOT NULL PRIMARY KEY,
    Ownership varchar(100) NULL
)
GO

CREATE TABLE tbEntitySalesItem (
    EntitySalesItemID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    EntityID bigint NULL,
    SalesItemID bigint NULL,
    InUse int NULL,
    Waste int NULL,
    CanSample int NULL
)
GO

CREATE TABLE tbEntitySalesItemCost (
    EntitySalesItemCostID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    EntityID bigint NULL,
    SalesItemID bigint NULL,
    CostChangeDate datetime NULL,
    SalesCost money NULL,
    CostType smallint NULL
)
GO

CREATE TABLE tbItem (
    ItemID bigint NOT NULL PRIMARY KEY,
    ItemCode varchar(100) NULL,
    Description varchar(250) NULL,
    ItemType varchar(20) NULL,
    ClassCode varchar(10) NULL,
    GroupID bigint NULL,
    SubGroupID bigint NULL,
    StocktakeGroupID bigint NULL,
    ItemClassId bigint NULL,
    BrandID int NULL,
    InventoryUnit varchar(100) NULL,
    PurchaseUnit varchar(100) NULL,
    ProductionUnitID bigint NULL,
    CountType int NULL,
    Flavour_Model varchar(100) NULL,
    PullFromStockroom bit NULL,
    UPTDepletionItem bit NULL,
    MultiOrder int NULL,
    IncludeInForecast bit NOT NULL
)
GO

CREATE TABLE tbItemBOM (
    ItemBOMID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    BOMID bigint NULL,
    ItemID bigint NULL,
    ZoneId int NULL,
    ServiceTypeId int NULL
)
GO

CREATE TABLE tbItemGroup (
    ItemGroupID bigint NOT NULL PRIMARY KEY,
    ItemGroup varchar(100) NULL,
    SalesItemGroupID bigint NULL,
    SortOrder int NULL
)
GO

CREATE TABLE tbItemProductCostClassificiation (
    ItemID bigint NOT NULL PRIMARY KEY,
    ProductCostClassificationID bigint NULL
)
GO

CREATE TABLE tbItemQty (
    EntityID bigint NOT NULL,
    ItemID bigint NOT NULL,
    BuildToLevel_qty float NULL,
    MinLevel_qty float NULL,
    MaxLevel_qty float NULL,
    ReorderLevel_qty float NULL,
    fOnOrder_qty float NULL,
    fOnHand_qty float NULL,
    PRIMARY KEY (EntityID, ItemID)
)
GO

CREATE TABLE tbItemSubGroup (
    ItemSubGroupID bigint NOT NULL PRIMARY KEY,
    ItemSubGroup varchar(100) NULL,
    Description varchar(100) NULL
)
GO

CREATE TABLE tbItemTopping (
    BreakSetID int NOT NULL,
    ItemID bigint NOT NULL,
    ToppingCount int NULL,
    ToppingQty float NULL,
    ToppingUnitID bigint NULL,
    PRIMARY KEY (BreakSetID, ItemID)
)
GO

CREATE TABLE tbMPC (
    MPCID bigint NOT NULL PRIMARY KEY,
    PMStartTime datetime NULL
)
GO

CREATE TABLE tbMPCItemDetail (
    MPCItemDetailID bigint NOT NULL PRIMARY KEY,
    MPCID bigint NULL,
    UsePMAdjustment bit NULL,
    OverrideCalculatedPMAdjustment bit NULL,
    ActualPMAdjustment decimal(18,4) NULL
)
GO

CREATE TABLE tbMXDay (
    EntityID bigint NOT NULL,
    CalendarDay datetime NOT NULL,
    DayOpen datetime NULL,
    DayClose datetime NULL,
    PRIMARY KEY (EntityID, CalendarDay)
)
GO

CREATE TABLE tbOrderType (
    OrderTypeID int NOT NULL PRIMARY KEY,
    OrderFunction varchar(50) NULL
)
GO

CREATE TABLE tbProductCostClassification (
    ProductCostClassificationID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Name varchar(100) NULL,
    Description varchar(100) NULL
)
GO

CREATE TABLE tbSalesInjectionStatus (
    SalesInjectionStatusId bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    SourceEntityId bigint NULL,
    SourceDate datetime NULL,
    TargetEntityId bigint NULL,
    TargetDate datetime NULL,
    TargetSaleAmount money NULL,
    DeleteTargetDay bit NULL,
    ConsumeInventoryItem bit NULL,
    Status smallint NULL,
    UserId bigint NULL,
    SalesInjectedDate datetime NULL
)
GO

CREATE TABLE tbSalesItem (
    SalesItemID bigint NOT NULL PRIMARY KEY,
    ItemCode varchar(100) NULL,
    Description varchar(250) NULL,
    BrandID int NULL,
    GroupID bigint NULL,
    PLStatus int NULL,
    SalesCategoryID bigint NULL,
    SalesItemDeptID bigint NULL
)
GO

CREATE TABLE tbSalesItemDept (
    SalesItemDeptID bigint NOT NULL PRIMARY KEY,
    Description varchar(100) NULL,
    Name varchar(100) NULL,
    SortCode int NULL
)
GO

CREATE TABLE tbStockTakeGroup (
    StockTakeGroupID bigint NOT NULL PRIMARY KEY,
    StockTakeGroup varchar(250) NULL
)
GO

CREATE TABLE tbTransactionDiscount (
    TransactionDiscountID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    TransactionSalesItemID bigint NULL,
    Amount money NULL
)
GO

CREATE TABLE tbTransactionFulfillmentDispatchLog (
    TransactionFulfillmentDispatchLogID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    EntityID bigint NULL,
    ItemID bigint NULL,
    DispatchDate datetime NULL,
    OriginalDispatchDate datetime NULL,
    DispatchInvQty float NULL,
    DispatchCost money NULL
)
GO

CREATE TABLE tbTransactionItem (
    TransactionItemID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    EntityID bigint NULL,
    ItemID bigint NULL,
    BusinessDay datetime NULL,
    TransactionTime datetime NULL,
    Quantity float NULL,
    InventoryCost money NULL,
    TransactionSalesItemID bigint NULL,
    InventoryUnit varchar(100) NULL,
    Aggregated bit NULL,
    RevenueCentreID bigint NULL
)
GO

CREATE TABLE tbTransactionItemBOM (
    TransactionItemBOMID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    TransactionItemBOMMakeId bigint NULL,
    ItemID bigint NULL,
    InventoryUnitAmount float NULL,
    InventoryCost money NULL
)
GO

CREATE TABLE tbTransactionItemBOMMake (
    TransactionItemBOMMakeId bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    EntityID bigint NULL,
    ItemID bigint NULL,
    TransactionTime datetime NULL,
    OriginalTransactionTime datetime NULL,
    InventoryUnitAmount float NULL,
    InventoryCost money NULL
)
GO

CREATE TABLE tbTransactionNonSales (
    TransactionNonSalesID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    TransactionSummaryID bigint NULL,
    TransactionSalesItemID bigint NULL,
    SalesItemID bigint NULL,
    Amount money NULL,
    Quantity float NULL,
    SequenceNo int NULL
)
GO

CREATE TABLE tbTransactionPromo (
    TransactionPromoID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    TransactionSalesItemID bigint NULL,
    Amount money NULL
)
GO

CREATE TABLE tbTransactionReceiveLog (
    TransactionReceiveLogID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    EntityID bigint NULL,
    ItemID bigint NULL,
    ApplyDate datetime NULL,
    OriginalApplyDate datetime NULL,
    BusinessDay datetime NULL,
    OriginalBusinessDay datetime NULL,
    InventoryAmt float NULL,
    TotalInventoryCost money NULL
)
GO

CREATE TABLE tbTransactionSalesItem (
    TransactionSalesItemID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    EntityID bigint NULL,
    EntityTypeID int NULL,
    OwnerEntityID bigint NULL,
    FiscalYear varchar(10) NULL,
    StartDate datetime NULL,
    EndDate datetime NULL,
    PeriodNo int NULL,
    SalesItemID bigint NULL,
    Quantity float NULL,
    Sales_Incl_GST money NULL,
    Sales_Excl_GST money NULL,
    GSTRate float NULL,
    ApplyGST bit NULL,
    TransactionTime datetime NULL,
    Status int NULL,
    InventoryUpdate bit NULL,
    InventoryUpdateDate datetime NULL,
    SalesItemType int NULL,
    InventoryLink bit NULL,
    InventoryLinkID bigint NULL,
    CategorySalesUpdate bit NULL,
    CategorySalesUpdateDate datetime NULL,
    ItemSalesCategoryID bigint NULL,
    VarianceUpdate bit NULL,
    VarianceUpdateDate datetime NULL,
    MonthName varchar(20) NULL,
    POSTransactionID varchar(50) NULL,
    ClerkIDName varchar(100) NULL,
    RegisterNumber varchar(20) NULL,
    SalesGeneralUpdate bit NULL,
    SalesGeneralUpdateDate datetime NULL,
    ItemsPerSaleUpdate bit NULL,
    ItemsPerSaleUpdateDate datetime NULL,
    SystemTransactionID bigint NOT NULL,
    OtherInfo1 varchar(100) NULL,
    CurrentDayNumber int NULL,
    CurrentShiftNumber int NULL,
    OtherInfo2 varchar(100) NULL,
    OtherInfo3 varchar(100) NULL,
    InOutDel varchar(10) NULL,
    SalesCost money NULL,
    BusinessDay datetime NULL,
    RevenueCentreID bigint NULL,
    SequenceNo int NULL,
    LocationNumber int NULL,
    TaxCodeID bigint NULL,
    InventoryProcessed bit NULL
)
GO

CREATE TABLE tbTransactionSalesItemCombo (
    TransactionSalesItemId bigint NOT NULL PRIMARY KEY,
    ParentId bigint NULL,
    NotionalPrice money NULL,
    NotionalCost money NULL,
    CombinedChildPrice money NULL,
    ChildPrice money NULL
)
GO

CREATE TABLE tbTransactionSalesItemCost (
    TransactionSalesItemId bigint NOT NULL PRIMARY KEY,
    SalesCost money NULL
)
GO

CREATE TABLE tbTransactionSalesItemModifier (
    TransactionSalesItemId bigint NOT NULL PRIMARY KEY,
    ParentId bigint NULL
)
GO

CREATE TABLE tbTransactionStockAdjust (
    TransactionStockAdjustID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    EntityID bigint NULL,
    ItemID bigint NULL,
    ApplyDate datetime NULL,
    OriginalApplyDate datetime NULL,
    BusinessDay datetime NULL,
    OriginalBusinessDay datetime NULL,
    StockAdjustType varchar(50) NULL,
    StockAdjust_Qty float NULL,
    StockAdjust_Amt money NULL
)
GO

CREATE TABLE tbTransactionStockCount (
    TransactionStockCountID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    EntityID bigint NULL,
    FiscalYear varchar(10) NULL,
    StartDate datetime NULL,
    EndDate datetime NULL,
    PeriodNo int NULL,
    ItemID bigint NULL,
    StockCount float NULL,
    Adjust_amt money NULL,
    Adjust_qty float NULL,
    Inventory_amt money NULL,
    Inventory_qty float NULL,
    StockCountDate datetime NULL,
    ApplyDate datetime NULL,
    OriginalApplyDate datetime NULL,
    ClerkID bigint NULL,
    ClerkName varchar(150) NULL,
    CreateDate datetime NULL,
    StockOnHand1 float NULL,
    StockOnHand2 float NULL,
    StockOnHand3 float NULL,
    StockOnHand4 float NULL,
    StockUnit1 varchar(50) NULL,
    StockUnit2 varchar(50) NULL,
    StockUnit3 varchar(50) NULL,
    StockUnit4 varchar(50) NULL,
    TransactionStockCountLocationID bigint NULL,
    BusinessDay smalldatetime NULL,
    OriginalBusinessDay smalldatetime NULL,
    ApplyAdjust_qty float NULL,
    ApplyAdjust_amt money NULL,
    CountTimeQty float NULL,
    UnitCost money NULL,
    Modified bit NULL,
    OnHandQuantity float NULL
)
GO

CREATE TABLE tbTransactionStockCountLocation (
    TransactionStockCountLocationID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    EntityID bigint NULL,
    ClerkID bigint NULL,
    ClerkName varchar(150) NULL,
    CreateDate datetime NULL,
    StockCountType varchar(50) NULL,
    StockCountName varchar(100) NULL,
    Status varchar(20) NULL,
    StockCountTypeID int NULL,
    ApplyDate datetime NULL,
    OriginalApplyDate datetime NULL,
    ApplicablePeriod datetime NULL,
    ReferenceNumber varchar(50) NULL,
    AutoGenerated bit NULL
)
GO

CREATE TABLE tbTransactionStockCountLocationDetail (
    TransactionStockCountLocationDetailID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    TransactionStockCountLocationID bigint NULL,
    LocationID bigint NULL,
    ItemID bigint NULL,
    StockCount float NULL,
    StockOnHand1 float NULL,
    StockOnHand2 float NULL,
    StockOnHand3 float NULL,
    StockOnHand4 float NULL,
    StockUnit1 varchar(50) NULL,
    StockUnit2 varchar(50) NULL,
    StockUnit3 varchar(50) NULL,
    StockUnit4 varchar(50) NULL,
    Apply int NULL,
    ReadyToApply int NULL,
    ReadyToApplyTime datetime NULL,
    CreateDate datetime NULL,
    UpdatedBy bigint NULL,
    ReadyToChange int NULL,
    VendorEntityItemID bigint NULL,
    CountTime datetime NULL,
    HasVariance bit NULL
)
GO

CREATE TABLE tbTransactionStockCountVariance (
    TransactionStockCountID bigint NOT NULL PRIMARY KEY,
    Adjust_amt money NULL,
    Adjust_qty float NULL,
    ApplyAdjust_amt money NULL,
    ApplyAdjust_qty float NULL,
    LastUpdateDate datetime NULL
)
GO

CREATE TABLE tbTransactionSummary (
    TransactionSummaryID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    EntityID bigint NULL,
    EntityTypeID int NULL,
    OwnerEntityID bigint NULL,
    FiscalYear varchar(10) NULL,
    StartDate datetime NULL,
    EndDate datetime NULL,
    PeriodNo int NULL,
    SalesItemCount int NULL,
    Sales_Incl_GST_INCL money NULL,
    Sales_Excl_GST_INCL money NULL,
    GSTAmount money NULL,
    TransactionDate datetime NULL,
    Discount money NULL,
    Compliment money NULL,
    Free money NULL,
    Waste money NULL,
    Rounding money NULL,
    MonthName varchar(20) NULL,
    POSTransactionID varchar(50) NULL,
    ClerkIDName varchar(100) NULL,
    RegisterNumber varchar(20) NULL,
    DateAdded datetime NULL,
    PollPOSID bigint NULL,
    CustomerInformationID bigint NULL,
    RewardsSchemeID bigint NULL,
    ProcessComplete bit NULL,
    ProcessCompleteDate datetime NULL,
    Sales_Incl_GST_EXCL money NULL,
    Sales_Excl_GST_EXCL money NULL,
    NoOfCovers int NULL,
    ProcessLoyalty bit NULL,
    ProcessLoyaltyDate datetime NULL,
    OtherInfo1 varchar(100) NULL,
    CurrentDayNumber int NULL,
    CurrentShiftNumber int NULL,
    OtherInfo2 varchar(100) NULL,
    OtherInfo3 varchar(100) NULL,
    InOutDel varchar(10) NULL,
    ServiceTime1 int NULL,
    ServiceTime2 int NULL,
    ServiceTime3 int NULL,
    CountAsTransaction bit NULL,
    TransactionCount int NULL,
    BusinessDay datetime NULL,
    RevenueCentreID bigint NULL,
    BasketID bigint NULL,
    NonSales bit NULL,
    TaxExempt bit NULL,
    ClerkID bigint NULL,
    AdjustmentReasonID int NULL,
    TransactionVersion int NULL
)
GO

CREATE TABLE tbTransactionSupplyOrder (
    TransactionSupplyOrderID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    EntityID bigint NULL,
    iApply_dt datetime NULL,
    OriginalApplyDate datetime NULL,
    iTransaction_num varchar(50) NULL,
    TransactionSalesOrderID varchar(50) NULL,
    InvoiceNumber varchar(50) NULL,
    VendorName varchar(100) NULL,
    InvoiceDate datetime NULL,
    InvoiceTotal money NULL
)
GO

CREATE TABLE tbTransactionTransfer (
    TransactionTransferID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    TransferFromEntityID bigint NULL,
    TransferToEntityID bigint NULL,
    TransferStatus varchar(20) NULL,
    TransferDate datetime NULL,
    OriginalTransferDate datetime NULL,
    ReceiveDate datetime NULL,
    OriginalReceiveDate datetime NULL,
    RequestStoreDateTime datetime NULL,
    CancelStoreDateTime datetime NULL,
    ReturnStoreDateTime datetime NULL
)
GO

CREATE TABLE tbTransactionTransferDetail (
    TransactionTransferDetailID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    TransactionTransferID bigint NULL,
    ItemID bigint NULL,
    TransferQty float NULL,
    TransferCost money NULL,
    TransferUnit2 varchar(50) NULL,
    TransferUnit3 varchar(50) NULL,
    Code varchar(50) NULL,
    Description varchar(250) NULL,
    ReasonCodeId bigint NULL
)
GO

CREATE TABLE tbUnit (
    FromUnit bigint NOT NULL,
    ToUnit bigint NOT NULL,
    fConversionRate float NULL,
    PRIMARY KEY (FromUnit, ToUnit)
)
GO

CREATE TABLE tbUnitOfMeasure (
    UnitOfMeasureID bigint NOT NULL PRIMARY KEY,
    UomName varchar(100) NULL,
    UomDescription varchar(100) NULL
)
GO

CREATE TABLE tbUser (
    UserID bigint NOT NULL PRIMARY KEY,
    UserName varchar(150) NULL,
    FirstName varchar(50) NULL,
    LastName varchar(50) NULL
)
GO

CREATE TABLE tbVendor (
    VendorID bigint NOT NULL PRIMARY KEY,
    VendorName varchar(100) NULL
)
GO

CREATE TABLE tbVendorEntityItem (
    VendorEntityItemID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    EntityID bigint NULL,
    ItemID bigint NULL,
    VendorID bigint NULL,
    VendorCode varchar(50) NULL,
    PurchaseUnit varchar(100) NULL,
    StockCountUnit2ID bigint NULL,
    PerformStockCount bit NULL,
    PurchasePrice money NULL,
    MinLevel float NULL,
    MaxLevel float NULL
)
GO

CREATE TABLE tbVendorItem (
    VendorID bigint NOT NULL,
    ItemID bigint NOT NULL,
    VendorCode varchar(50) NOT NULL,
    BillingVendorID bigint NULL,
    PRIMARY KEY (VendorID, ItemID, VendorCode)
)
GO

CREATE TABLE tbXSLTManager (
    XSLTManagerID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ServiceMethod varchar(100) NULL,
    Active bit NULL
)
GO

CREATE TABLE tbItemClass (
    ItemClassID bigint NOT NULL PRIMARY KEY,
    Description varchar(100) NULL
)
GO

CREATE TABLE tbEntityItemClass (
    EntityItemClassID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    EntityID bigint NULL,
    ItemClassID bigint NULL
)
GO

CREATE TABLE tbSalesItemProductCostClassification (
    SalesItemID bigint NOT NULL PRIMARY KEY,
    ProductCostClassificationID bigint NULL
)
GO

CREATE TABLE tbLocationItem (
    LocationItemID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    EntityID bigint NULL,
    ItemID bigint NULL
)
GO

CREATE TABLE tbBulkPrepItemMaintanence (
    BulkPrepItemMaintanenceID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    EntityID bigint NULL
)
GO

CREATE TABLE tbInventoryActivity (
    InventoryActivityID int NOT NULL PRIMARY KEY,
    EntityID bigint NULL,
    ItemID bigint NULL,
    PurchaseQty float NULL,
    TransferInQty float NULL,
    TransferOutQty float NULL,
    SalesQty float NULL,
    WasteQty float NULL,
    ClosingStockQty float NULL
)
GO

CREATE TABLE tbSalesItemRecipe (
    SalesItemRecipeID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    SalesItemID bigint NOT NULL,
    ItemID bigint NOT NULL,
    Quantity float NULL
)
GO

CREATE TABLE tbDistributionCenter (
    DistributionCenterID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    DistributionCenterName varchar(100) NULL
)
GO

CREATE TABLE tbItemSalesCategory (
    ItemSalesCategoryID bigint NOT NULL PRIMARY KEY,
    SalesItemDeptID bigint NULL,
    SortCode int NULL,
    Name varchar(100) NULL
)
GO

CREATE TABLE tbTransactionSupplyOrderDetail (
    TransactionSupplyOrderDetailID bigint NOT NULL PRIMARY KEY,
    TransactionSupplyOrderID bigint NULL,
    ItemID bigint NULL,
    TotalCost money NULL
)
GO

CREATE TABLE tbTransactionItemClass (
    TransactionItemClassID int NOT NULL PRIMARY KEY,
    TransactionSalesItemID bigint NULL
)
GO

CREATE TABLE tbTransactionItemClassAdjust (
    TransactionItemClassAdjustID int NOT NULL PRIMARY KEY
)
GO

CREATE TABLE tbSalesItemInventoryItemQuantity (
    SalesItemInventoryItemQuantityID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    EntityId bigint NULL,
    SalesItemId bigint NULL,
    ItemId bigint NULL,
    Quantity float NULL,
    ServiceType int NULL,
    LastUpdated datetime NULL
)
GO

CREATE TABLE tbModifierRule (
    ModifierRuleID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ModifierSalesItemID bigint NULL,
    ExecutionOrder int NULL,
    Active bit NULL
)
GO

CREATE TABLE tbModifierReplacement (
    ModifierReplacementID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ModifierRuleID int NULL,
    ItemID bigint NULL
)
GO

-- Table types (table-valued parameters).

CREATE TYPE UDT_ListOfLong AS TABLE (
    Value bigint NULL
)
GO

CREATE TYPE UDT_SalesItemInventoryItemQuantity AS TABLE (
    EntityId bigint NULL,
    ItemId bigint NULL,
    SalesItemId bigint NULL,
    Quantity float NULL,
    ServiceType int NULL
)
GO

CREATE TYPE UDT_DailyStockBalance AS TABLE (
    EntityID bigint NULL,
    BusinessDay datetime NULL,
    ItemId bigint NULL,
    PurchaseExclReturnsValue money NULL,
    PurchaseExclReturnsQty float NULL,
    PurchaseReturnsValue money NULL,
    PurchaseReturnsQty float NULL,
    TransferInValue money NULL,
    TransferInQty float NULL,
    TransferOutValue money NULL,
    TransferOutQty float NULL,
    BOMMakeValue money NULL,
    BOMMakeQty float NULL,
    BOMUseValue money NULL,
    BOMUseQty float NULL,
    SalesValue money NULL,
    SalesQty float NULL,
    WasteValue money NULL,
    WasteQty float NULL,
    SamplingValue money NULL,
    SamplingQty float NULL,
    OtherAdjustValue money NULL,
    OtherAdjustQty float NULL,
    DispatchValue money NULL,
    DispatchQty float NULL,
    ClosingStockValue money NULL,
    ClosingStockQty float NULL,
    FinishedWasteValue money NULL,
    FinishedWasteQty float NULL
)
GO
