/*
 * Holds a table of English message texts, keyed by lookup strings that other code uses to fetch
 * user-facing and log messages. Many values are composite format strings whose {0}, {1} and later
 * placeholders are meant to be filled by a formatting call. The table is a single static
 * dictionary, built once by the type's static initializer before first use. It is then shared by
 * every caller for the life of the process. Because the field is public and not read-only, any
 * code can add, change or remove entries or replace the whole dictionary, and every later lookup
 * sees that change.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.lang
{
	/// <summary>
	/// Static holder for the English message set, with one table named Default. Keys match by
	/// ordinal, case-sensitive comparison, the dictionary default. A lookup through the indexer
	/// with an unknown key throws KeyNotFoundException, while TryGetValue returns false instead.
	/// Placeholders that appear inside a key, such as "Setting up cache for {0}", are never
	/// substituted there. The key is compared as literal text, so callers must pass it exactly as
	/// written, braces included.
	/// </summary>
	public static class En_us
	{
		/// <summary>
		/// The collection initializer calls Add once per entry, so a repeated key throws
		/// ArgumentException during static initialization. That surfaces as a
		/// TypeInitializationException on the first access to the class. A key is not always its
		/// own text: "Server error:" maps to a message about another thread running the bot, so
		/// callers see the value, not the key. Placeholder counts set the minimum argument count.
		/// For example, formatting "Order size too small" with "BTC", 0.001 and 0.0005 gives "Order
		/// size too small for BTC. Minimum amount is 0.001, current is 0.0005". "Plunge detected,
		/// seems like" uses {0} twice, so one argument fills both spots. "Only one {1} min
		/// indicator periods seen but {2} are required" has no {0}, so it needs at least three
		/// arguments, or string.Format throws FormatException.
		/// </summary>
		public static Dictionary<string, string> Default = new Dictionary<string, string>() 
		{
			{ "DEBUG_RESULT", "DEBUG_RESULT" },
			{ "DEBUG_RUN", "DEBUG_RUN" },
			{ "GROUPKEY", "GROUPKEY" },
			{ "GotError", "Got Error" },
			{ "INDICATOR_CALLS_HAVE_BEEN_BLOCKED", "Indicator calls have been blocked after {0} second(s). No data is being returned in this backtest to prevent hitting a repeated AccountBlockedException. Please reduce the number of indicator instances you've used in this backtest for accurate data."	},	// 0 - Number of seconds
			{ "INDICATOR_CALLS_ARE_BLOCKED", "INDICATOR_CALLS_ARE_BLOCKED" },
			{ "SLOW_INDICATOR", "SLOW_INDICATOR" },
			{ "SLOW_INDICATOR_WARN_MESSAGE", "Indicator is running slow, it's likely you've used too many or too large a period for the backtest time span.  If it's too slow to compute, it'll start to return 0 for the indicator. Request closed: {0} Ended Code:{1} Json:{2}" },
			{ "wait_timeout", "ExecuteOrCache - Client: wait_timeout" },
			{ "Connecting to the exchange failed:", "Connecting to the exchange failed:" },
			{ "An action has already been queued to run.", "An action has already been queued to run." },
			{ "Configured to not place new orders.", "Configured to not place new orders." },
			{ "API failed to place order.", "API failed to place order."	},
			{ "API failed to cancel order.", "API failed to cancel order."	},
			{ "Configration change failed.", "Configration change failed."	},
			{ "Active bot with different config exists.", "Active bot with different config exists."	},
			{ "Settings changes failed.", "Settings changes failed."	},
			{ "Server error.", "Server error."	},
			{ "Server error:", "Another thread is already running the bot on the specified exchange,key and endpoint combination."	},
			{ "Timed out trying to query available backtest time.", "Timed out trying to query available backtest time."	},
			{ "BACKTEST_TIME_QUERY_NOT_SECURE", "BACKTEST_TIME_QUERY_NOT_SECURE."	},
			{ "QUERY_TIMEOUT_BACKTEST_TIME_REQUEST", "QUERY_TIMEOUT_BACKTEST_TIME_REQUEST."	},
			{ "USE_WITH_NO_MARKET_DATA_FOR_BACKTEST", "No market data available where 2 or more trading pairs available for this time span. Try to adjust backtest time to make it shorter. The current time span is {0} while the longest time span is {1}. Also Please use CheckMarkeData to find available market data."	},	// 0 - {0} is the current time span, {1} is the longest time span
			{ "EXCHANGE_VIOLATES_PRIVACY_POLICY", "EXCHANGE_VIOLATES_PRIVACY_POLICY"	},
			{ "PRIVACY_POLICY_ACKNOWLEDGE_NEEDED", "PRIVACY_POLICY_ACKNOWLEDGE_NEEDED"	},
			{ "CURRENT_BALANCE_BELOW_STOP_BALANCE", "You Current Balance(Mkt Val Btc) ({0}) is below the value of the Hard Stop Balance ({1}), Stopped trading. Please also check your unfilled orders."	},	// 0 - {0} is current balance in BTC, {1} is hard stop balance in BTC
			{ "You don’t have enough", "You don’t have enough"	},
			{ "Order size too small for", "Order size too small for"	},
			{ "Not Enough Funds", "Not Enough Funds: "	},
			{ "Not Enough Available Funds", "Not Enough Available Balance: You don’t have enough {0} to place an order of size {1}:{2}. There may be pending orders that are reserving funds."	},	// 0 - {0} is currency, {1} is amount currency, {2} is error message
			{ "You don’t have enough PLN", "You don’t have enough {0} to place an order of size {1}:{2}"	},	// 0 - {0} is currency, {1} is amount currency, {2} is error message
			{ "USD minimum order is $10", "USD minimum order is $10. Order size is {0}"	},// 0 - amount currency
			{ "Order size too small", "Order size too small for {0}. Minimum amount is {1}, current is {2}"	},	// 0 - Currency, 1 - Min amount, 2 - currency
			{ "An initialization action is taking too long to complete.", "An initialization action is taking too long to complete."	},
			{ "If running indicators", "If running indicators, the period may be too long relative to the backtest period."	},
			{ "Insufficient funds. Order.", "Insufficient funds. Order: {0}"	},	// 0 - Error message from Poloniex
			{ "Plunge detected, seems like", "Plunge detected, seems like {0} is tanking. The EoDiemMomo algorithm suspends trading {0} until Bitcoin starts trending up or until Trollbox shows people acknowledging the plunge as a buying opportunity."	},	// 0 - PairPart
			{ "Plunge detected, may affect ", "Plunge detected, may affect {0}. The EoDiemMomo algorithm suspends trading {0} until Bitcoin starts trending up or until Trollbox shows people acknowledging the plunge as a buying opportunity."	},	// 0 - PairPart
			{ "Bitcoin trend detected as", "Bitcoin trend detected as Up. The EoDiemMomo algorithm resumes trading on all alts."	},
			{ "Plunge detected, pausing trading", "Plunge detected, pausing trading entry for all pairs. The EoDiemMomo algorithm suspends trading all pairs since Bitcoin plunged {0}% in {1}min. It assumes Bitcoin will rebound shortly and will resume automatically. Closing of open positions will continue."	},	// 0 - Bitcoin plunge percent threshold, 1 - Bitcoin averaging period in minutes
			{ "An action with the name", "An action with the name​ '{0}' is already being run for The exchange. Try again later."	}, // 0 - Action name
			{ "MiveRa >= ", "Wallet Balance total > {0}.  Wealth reached!"	},	// 0 - Wealth threshold
			{ "Asking Price must be above lowest offer", "Asking Price must be above lowest offer (0.00000001)."	},
			{ "Insufficient PLN balance", "Previous Error - Insufficient PLN balance: {0}"	}, // 0 - error message
			{ "Action for the command is not allwed", "Action for the command {0} is not allowed on the server."	},	// 0 - command name
			{ "Failed to check status with the", "Failed to check status with the {0} engine. Check whether you see the engine running in the lower right hand corner of the server web site. If you see a 502 error, this means the {0} process is not running. Login to the website and stop the {0} engine and then start it up again. Then click DIAG under the engine status info. It will report {0} NOT RUNNING, but will give you instructions on where to click to view log and start it up. "	},	// 0 - Engine name, usually EMA
			{ "MiveRa <= ", "> Wallet Balance total < {0}. Wealth reached!"	},	// 0 - Wealth threshold
			{ "Command rejected by the API", "Command rejected by the API: {0}"	},	// 0 - Error message from API
			{ "Insufficient Available Balance", "USER: Bot has insufficient available balance of {0} to make the requested investment. Current balance is {1}.  Additional Tips: If you are new to trading, then deposit funds onto an exchange and start with a small margin amount. After making profits, then increase the margin amount. Best practice, demo the bot using Simulation Mode followed by VirtualMode."	},	// 0 - currency, 1 - balance
			{ "NOTE: This error occurred", "NOTE: This error occurred as most chars are 1BTC, which is probably hitting a url length limit."	},
			{ "NOTE: This error occurred, likely due to an RSA key mismatch (RSA key belongs to another bot)","NOTE: This error occurred, likely due to an RSA key mismatch (RSA key belongs to another bot)" },
			{ "USER: Check to make sure you're running the correct", "USER: Check to make sure you're running the correct engine and that the key is the right key."	},
			{ "RSA Key is good, and {0} rejected it.", "NOTE: You key is good, the server is what rejected it (possibly invalid chars in url, or a RSA key that was used for a different engine)."	},
			{ "USER: 'Security error' most often occurs", "USER: 'Security error' most often occurs because the server rejected the request, most often because you are running a different engine prefix than the one your RSA key was issued for.  Please check that your bot is configured to run the correct engine (#REPLACE#!3.Exchange) and if you believe that is correct,  create a new RSA Key at https://app.wallet-service.example/ .  Finally, rerun the Check Install - Verify Client to download and test your RSA key.  "	},
			{ "No chart available", "No chart available for {0} at this {1} setting.  "	},	// 0 - Currency pair name, 1 - time range
			{ "Active and pending chart sticks", "Active and pending chart sticks are set to {0},{1}. "	},	// 0 - pos limit, 1 - CI sticks
			{ "Trading {0} with zero history", "Trading {0} with zero history of chart data - can't trade this currency this can happen when {0} is a new coin, or if the percent chart field is reporting zero because {0} elevation is locked for the period of time you are trying to trade it.  If this occurs, contact support with screen shots both of THIS error AND the tote board so that we can look at the data.  "	},	// 0 - Currency pair name
			{ "Exchange server responded with", "Exchange server responded with: {0} - this example output may be from a previous overlay conflict, previous to v1.7.2?"	},
			{ "Bot manually settled due to Trollbox message", "Bot manually settled due to Trollbox message {0}"	},	// 0 - trollbox message
			{ "Time is off by {0} seconds, bot running on {1}(UTC {2}), successfully adjusted to ", "Time is off by {0} seconds, bot running on {1}(UTC {2}), successfully adjusted to {3}." },
			{ "One or both conditions were invalid (0<=firstCandle.date<tmpEndDate). The first candle's date is {0} and the end date is {1}", "One or both conditions were invalid (0<=firstCandle.date<tmpEndDate). The first candle's date is {0} and the end date is {1}" },
			{ "One or both conditions were invalid (0<=prevTimestamp<validEnd)", "One or both conditions were invalid (0<=prevTimestamp<validEnd)" },
			{ "One or both conditions were invalid (lastCandle.date>prevTimestamp)", "One or both conditions were invalid (lastCandle.date>prevTimestamp). lastCandle is {0}, current time {1} the candle loading ending time is {2}" },
			{ "Thread was being aborted", "Thread was being aborted" },
			{ "Download task failed, exception ", "Download task failed, exception {0}" },
			{ "Index was outside the bounds of the array.", "Index was outside the bounds of the array" },
			{ "PreLoadingCandlesInternalv362Async", "PreLoadingCandlesInternalv362Async" },
			{ "SetDataOrder", "SetDataOrder" },
			{ "ManualLoadProviderEventsAsync", "ManualLoadProviderEventsAsync" },
			{ "CancelChartLoading", "CancelChartLoading" },
			{ "AddCacheUnit", "AddCacheUnit" },
			{ "LoadAllSpecCandles", "LoadAllSpecCandles" },
			{ "DeleteCachedUnitException", "DeleteCachedUnitException" },
			{ "Setting up cache for {0} ({1}={2}s), interval: {3}s - {4}", "Setting up cache for {0} ({1}={2}s), interval: {3}s - {4}" },	// 0 - urlname of currency, 1-used to generate label for the indicator, 2 - secs,  3-sec,  4-date and time of candle.
			{ "{0} SMA{1} (Back {2}/{3}h:{4}) = {5} @ {6}", "{0} SMA{1} (Back {2}/{3}h:{4}) = {5} @ {6}" },	// 0 - currency urlname, 1- sma amount, 2 - begin date, 3 - hours, 4 end date,  5 - computed value, 6 - System.DateTime.Now
			// 1.4 Lock elevation related items
			{ "Your PositionLimit", "Your PositionLimit setting of {0} is lower than the number of pairs {1} you've ELE locked, leaving no capacity to purchase more pairs. To ELE change the limit, you'll need to withdraw {2} ELE into your exchange.  " },
			{ "ELE Locked below threshold", "ELE Locked {0} below threshold {1}" },
			{ "NOTE:ATTN ELIMINATED", "NOTE:ATTN ELIMINATED Pending Release of Maintenance" },
			// 1.5 BCH SETTLEMENT  SPECIFIC MESSAGES
			{ "CannotAutomateBCH", "CannotAutomateBCH" },
			{ "AbortingBlockingBCH", "AbortingBlockingBCH" },
			//1.5 BTC REQUIRED BUT PAIR IS NOT A BTC PAIR
			{ "RequiresBTC", "RequiresBTC" },
			// CHART INFO MESSAGES
			{ "JSON retrieved for {0}:{1}:{2}", "JSON retrieved for {0}:{1}:{2}"},
			{ "CACHEOFF_SEEKING_{0}_{1}_{2}", "CACHEOFF_SEEKING_{0}_{1}_{2}"},
			{ "Possible exchange change detected: {0}", "Possible exchange change detected: {0}"},
			{ "Time {0} - {1} does not contain the indicator period + 10 minutes.", "Time {0} - {1} does not contain the indicator period + 10 minutes." },
			{ "Time {0} - {1} does not contain the 60-minute indicator period + 10 minutes.", "Time {0} - {1} does not contain the 60-minute indicator period + 10 minutes." },
			{ "Calc{0} Candles [][]:{1}", "Calc{0} Candles [][]:{1}"},//{0} = Calc{Short|Long}, {1} = new array of candle Xmin spread
			{ "Calc{0} Candles [][] Empty?:", "Calc{0} Candles [][] Empty?:"},//{0} = Calc{Short|Long}, 
			{ "WatchThis: Calc{0} [PairDex]:", "WatchThis: Calc{0} [PairDex]:"},//{0} = Calc{Short|Long}
			{ "WatchThis: {0}{1} Candles [PairDex] Empty?", "WatchThis: {0}{1} Candles [PairDex] Empty?" }, //{0} = Calc{Short|Long} {1} = Pair index as string
			{ "{0}{1} [PairDex][0] Empty?:", "{0}{1} [PairDex][0] Empty?:"}, // {0} = Calc{Short|Long} {1} = Spread int
			{ "Error caching candles", "Error caching candles"},
			{ "Could not convert range for:", "Could not convert range for:" },
			{ "If enabled, Delete currency cache and retry", "If enabled, Delete currency cache and retry"},
			{ "If enabled, Delete currency cache and resume bot to request", "If enabled, Delete currency cache and resume bot to request"},
			{ "Deleting whole cache for:", "Deleting whole cache for:"},
			{ "Polo reported connection limit reached", "Polo reported connection limit reached"},
			{ "NOTE: Please check that Chart Cache is on", "NOTE: Please check that Chart Cache is on" },
			{ "NOTE: OR BLOCK AbortChartLoad CALLS", "NOTE: OR BLOCK AbortChartLoad CALLS"},				   
			// Exchange related messages
			{ "{0} did not return any data, error {1}, will retry later", "{0} did not return any data, error {1}, will retry later" },	// 0 - Exchange name {1} - Error message
			{ "Will retry", "Will retry"},
			// Indicator related messages
            { "Only one {1} min indicator periods seen but {2} are required", "Only one {1} min indicator periods seen but {2} are required"},
			{ "Not all {0}{1} periods are available to rute market (TIL API update) ", "Not all {0}{1} periods are available to rute market (TIL API update) " },	// {0} = "MatCi",  {1} = "37"
			{"Server returned no candle data","Server returned no candle data"},   
			{"loadSetsOfChartPeriodsAsync","loadSetsOfChartPeriodsAsync"},
			{"Chart Loading BUT","Chart Loading BUT"},
			// user customizable safety controls for indicators and chart loading
			{"All Backtest Locked","All Backtest Locked (API DoS Protection)."},
			{"Error BT Protected","Error Backtest {0} failed, big error, was ignored"},// {0} - Exception text
			{ "Directional {0} Searching for DCA opportunity for side:{1}:PairIdx:{2}. Day Trading:{3} BaseCurrency:{4}.  Ledger elements:", "Directional {0} Searching for DCA opportunity for side:{1}:PairIdx:{2}. Day Trading:{3} BaseCurrency:{4}.  Ledger elements:" },	// 0 - date time stamp, 1 - matrix index low=0,high=1, 2 - marketplan matrix index, 3 - is daytadra position mode enabled?,  4 - base currency of ledger
			{ "Directional {0} Actions dedupe index:{1}", "Directional {0} Actions dedupe index:{1}"},		// 0 - date time stamp, 1 - .Dedupe
			{ "Directional {0} Sorted opportunities: {1}", "Directional {0} Sorted opportunities: {1}" },	// 0 - date time stamp, 1 - action.Dedupe
			{ "Directional {0} No sorted opportunity found", "Directional {0} No sorted opportunity found" },	// 0 - date time stamp
			{ "Directional {0}. Bought first currency {1} on ask", "Directional {0}. Bought first currency {1} on ask" },	// 0 - date time stamp, 1 - action.Dedupe
			{ "Best DCA Evaluation: [{0}:LastBuyOrder:{2}] and [{1}:LastBuyOrder:{3}]. LastPrice:{4}, PosSize{5}, DCAMaxPerPrice{6}, LastBuyOrderPrice{7}.", "Best DCA Evaluation: [{0}:LastBuyOrder:{2}] and [{1}:LastBuyOrder:{3}]. LastPrice:{4}, PosSize{5}, DCAMaxPerPrice{6}, LastBuyOrderPrice{7}." },	// 0-pos0.Dedupe, 1-pos1.Dedupe, 2-pos0.MarketMatrix[matrix].LastBuyPrice, 3-pos1..., 4-numeric string, value is latest candle close, 5-pos1pos0 BTC val, 6-DCA max price per BTC for this unit, 7-pos0.BinanceBuyOrderPrice.ToString() or "null"
			{ "BestDCA:{0},{1},{2}", "BestDCA:{0},{1},{2}" },// 0-sourcelabel, 1-pos.Dedupe format is this_is_the_urlname_10_1234567890
			{ "The most recent hour was:", "The most recent hour was:" },
			{ "STEP 0, Fetching index {0}{1} : {2}!", "STEP 0, Fetching index {0}{1} : {2}!" },	// 0 - matrix index,  1 - pairdex matrix index, 2 - Dedupe
			{ "STEP 1, Fetching indicator: {0} for {1}", "STEP 1, Fetching indicator: {0} for {1}" },	// 0 - Last4hrEMA12OverEMA26{i}, 1 - Dedupe
			{ "Per {0} and {1} from {2} to {3} ", "Per {0} and {1} from {2} to {3} " },
			{ "STEP 0 Completed, got Spread={0}{1} : {2}!", "STEP 0 Completed, got Spread={0}{1} : {2}!" },
			{ "STEP 1 Completed, got", "STEP 1 Completed, got" },
			{ "Actually, period is now", "Actually, period is now"},
			{ "STEP 2 -", "STEP 2 -"},
			{ "starting", "starting"},
			{ "STEP 3 - {0}: Iteration:{1}, Candle:{2} ({3}), MarketPlan.MarketMatrix[{4}].Min{5}EndingPrice:{6}, MarketPlan.MarketMatrix[{7}].MinPmin{8}CandleIndex:{9}", "STEP 3 - {0}: Iteration:{1}, Candle:{2} ({3}), MarketPlan.MarketMatrix[{4}].Min{5}EndingPrice:{6}, MarketPlan.MarketMatrix[{7}].MinPmin{8}CandleIndex:{9}" },
			{ "STEP 4 - MarketPlan.MarketMatrix[", "STEP 4 - MarketPlan.MarketMatrix[" },
			{ "]Unit.{0}{1}CandleIndex: {2}", "]Unit.{0}{1}CandleIndex: {2}" },
			{ "STEP 5 - MarketPlan.MarketMatrix[{0}].{1}{2}Candle", "STEP 5 - MarketPlan.MarketMatrix[{0}].{1}{2}Candle"}, // {0} - minutes per low or hi index, {1} - matrix low or hi, {2} the 'i'th period offset, eg 2, 6, 14, 26 (fibonacci ema periods)
			{ "STEP 6 - {0}.{1}{2} = MarketPlan.MarketMatrix[", "STEP 6 - {0}.{1}{2} = MarketPlan.MarketMatrix[" },
			{ "It was Oldest Candle:", "It was Oldest Candle:" },
			{ "ELE AutoLock:", "ELE AutoLock:" },
			{ "AutoLock Criteria:", "AutoLock Criteria:" },
			{ "Ready to Lock", "Ready to Lock"}        
						};
	}
}
