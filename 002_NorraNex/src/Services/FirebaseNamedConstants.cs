/*
 * Collects Firebase Analytics predefined names as string constants in three static classes: event
 * names, parameter names that qualify an event, and user property names. Each is a get-only
 * auto-property set once by its initializer, so nothing can reassign it at run time. The literals
 * follow Firebase's lowercase snake_case form, which the app's own names in CALVITORNamedConstants
 * also mostly use. Callers pick a name here rather than typing the literal, so a misspelled member
 * becomes a compile error instead of a separate event.
 */
namespace NorraNex.Services
{
    // Origin: Firebase namedConstants used as a Pattern
    // Ex: https://firebase.google.com/docs/reference/unity/namespace/firebase/analytics/event-names
    public static class EventNamedConstants
    {
        // Constants For Predefined Event Names https://firebase.google.com/docs/reference/unity/namespace/firebase/analytics/event-names
        public static string AddPaymentInfo { get; } = "add_payment_info";
        /// <summary>
        /// The initializer runs once, when the class is first used. The expression-bodied
        /// properties in CALVITORNamedConstants return their literal on each read instead, and both
        /// forms yield the same string.
        /// </summary>
        public static string AddToCart { get; } = "add_to_cart";
        public static string AddToWishlist { get; } = "add_to_wishlist";
        public static string AppOpen { get; } = "app_open";
        public static string BeginCheckout { get; } = "begin_checkout";
        public static string EarnVirtualCurrency { get; } = "earn_virtual_currency";
        public static string EcommercePurchase { get; } = "ecommerce_purchase";
        public static string GenerateLead { get; } = "generate_lead";
        public static string JoinGroup { get; } = "join_group";
        public static string LevelUp { get; } = "level_up";
        public static string Login { get; } = "login";
        public static string PostScore { get; } = "post_score";
        public static string PresentOffer { get; } = "present_offer";
        public static string PurchaseRefund { get; } = "purchase_refund";
        public static string Search { get; } = "search";
        public static string SelectContent { get; } = "select_content";
        public static string Share { get; } = "share";
        public static string SignUp { get; } = "sign_up";
        public static string SpendVirtualCurrency { get; } = "spend_virtual_currency";
        /// <summary>
        /// TutorialBegin and TutorialComplete are Firebase's own tutorial events, separate from the
        /// app's tutorial_learnmore and tutorial_getstarted names.
        /// </summary>
        public static string TutorialBegin { get; } = "tutorial_begin";
        public static string TutorialComplete { get; } = "tutorial_complete";
        public static string UnlockAchievement { get; } = "unlock_achievement";
        public static string ViewItem { get; } = "view_item";
        public static string ViewItemList { get; } = "view_item_list";
        public static string ViewSearchResults { get; } = "view_search_results";
    }

    // Constants For Predefined Parameters Names https://firebase.google.com/docs/reference/unity/namespace/firebase/analytics/parameter-names
    public static class ParameterNamesConstants
    {
        /// <summary>
        /// Parameter names are keys attached to an event's data rather than event names. For
        /// example, SearchTerm goes with the Search event and ItemId goes with ViewItem.
        /// </summary>
        public static string AchievementId { get; } = "achievement_id";
        public static string Character { get; } = "character";
        public static string ContentType { get; } = "content_type";
        public static string Coupon { get; } = "coupon";
        public static string Currency { get; } = "currency";
        public static string Destination { get; } = "destination";
        public static string EndDate { get; } = "end_date";
        public static string FlightNumber { get; } = "flight_number";
        public static string GroupId { get; } = "group_id";
        public static string ItemCategory { get; } = "item_category";
        public static string ItemId { get; } = "item_id";
        public static string ItemLocationId { get; } = "item_location_id";
        public static string ItemName { get; } = "item_name";
        public static string Level { get; } = "level";
        public static string Location { get; } = "location";
        public static string NumberOfNights { get; } = "number_of_nights";
        public static string NumberOfPassengers { get; } = "number_of_passengers";
        public static string NumberOfRooms { get; } = "number_of_rooms";
        public static string Origin { get; } = "origin";
        public static string Price { get; } = "price";
        public static string Quantity { get; } = "quantity";
        public static string Score { get; } = "score";
        public static string SearchTerm { get; } = "search_term";
        public static string Shipping { get; } = "shipping";
        public static string SignUpMethod { get; } = "sign_up_method";
        public static string StartDate { get; } = "start_date";
        public static string Tax { get; } = "tax";
        public static string TransactionId { get; } = "transaction_id";
        public static string TravelClass { get; } = "travel_class";
        /// <summary>
        /// Value is commonly paired with Currency so that Firebase treats the number as a monetary
        /// amount.
        /// </summary>
        public static string Value { get; } = "value";
        public static string VirtualCurrencyName { get; } = "virtual_currency_name";
    }

    // Constants For Predefined User Properties Names https://firebase.google.com/docs/reference/unity/namespace/firebase/analytics/user-property-names
    public static class UserPropertyNamesConstants
    {
        /// <summary>
        /// This is the same literal as ParameterNamesConstants.SignUpMethod, but it is set as a
        /// property of the user rather than sent with a single event.
        /// </summary>
        public static string SignUpMethod { get; } = "sign_up_method";
    }
}
