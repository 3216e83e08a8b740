-- The back office's database (PostgreSQL): tables, stored procedures as functions, master rows.

-- Page access of each user: All, Add, Modify, Edit, Delete, DelAdd, or View (viewing only)
create table tbl_trans_PageAccess (pa_userId text, pa_page text, pa_access text);
insert into tbl_trans_PageAccess values ('1', 'exchange.aspx', 'All'), ('1', 'investment.aspx', 'All'), ('1', 'frmNsdlBill.aspx', 'All'), ('1', 'FXCMRatePopup.aspx', 'All');

-- FX margin rates
create table Master_Currency (Currency_id serial primary key, Currency_Name text, Currency_AlphaCode text);
insert into Master_Currency (Currency_Name, Currency_AlphaCode) values ('US Dollar', 'USD'), ('Euro', 'EUR'), ('Pound Sterling', 'GBP'), ('Indian Rupee', 'INR'), ('Japanese Yen', 'JPY');
create table Trans_FxMargin (FxMargin_ID serial primary key, FxMargin_DateFrom timestamp, FxMargin_CurFrom int, FxMargin_CurTo int, FxMargin_Rate numeric(18, 4),
    FxMargin_CreateUser int, FxMargin_CreateDateTime timestamp, FxMargin_ModifyUser int, FxMargin_ModifyDateTime timestamp);

create function InsertFetchUpDel_FXCoversionMarginRate(Action text,
    Insert_RateDate timestamp, Insert_FromCurrency int, Insert_ToCurrency int, Insert_CreateUser int, Insert_CreateDateTime timestamp, Insert_Rate numeric,
    Update_RateDate timestamp, Update_FromCurrency int, Update_ToCurrency int, Update_ModifyUser int, Update_ModifyDateTime timestamp, Update_Rate numeric,
    Delete_RateDate timestamp, Delete_FromCurrency int, Delete_ToCurrency int) returns table (affected int) language plpgsql as $$
begin
    if Action = 'Insert' then
        insert into Trans_FxMargin (FxMargin_DateFrom, FxMargin_CurFrom, FxMargin_CurTo, FxMargin_Rate, FxMargin_CreateUser, FxMargin_CreateDateTime)
        values (Insert_RateDate, Insert_FromCurrency, Insert_ToCurrency, Insert_Rate, Insert_CreateUser, Insert_CreateDateTime);
    elsif Action = 'Edit' then
        update Trans_FxMargin set FxMargin_Rate = Update_Rate, FxMargin_ModifyUser = Update_ModifyUser, FxMargin_ModifyDateTime = Update_ModifyDateTime
        where FxMargin_DateFrom = Update_RateDate and FxMargin_CurFrom = Update_FromCurrency and FxMargin_CurTo = Update_ToCurrency;
    end if;
    get diagnostics affected = row_count;
    return next;
end $$;

-- Exchanges with their addresses, phones and e-mails
create table tbl_master_Exchange (exh_cntId serial primary key, exh_name text, exh_shortName text, exh_website text, exh_description text,
    exh_country text, exh_tradingHours text, exh_settlementCycle text, exh_regulator text);
create table tbl_master_address (add_id serial primary key, add_cntId int, add_entity text, add_addressType text, add_address1 text, add_pin text,
    add_address2 text, add_address3 text, add_landMark text, add_country int, add_state int, add_city int, add_area text, add_district text,
    add_contactPerson text, add_status text, add_remarks text);
create table tbl_master_phonefax (phf_id serial primary key, phf_cntId int, phf_entity text, phf_type text, phf_phoneNumber text, phf_countryCode text,
    phf_areaCode text, phf_extension text, phf_faxNumber text, phf_contactPerson text, phf_designation text, phf_department text, phf_relationship text,
    phf_availableFrom text, phf_availableTo text, phf_smsFacility text, phf_isDefault text, phf_status text, phf_remarks text);
create table tbl_master_email (eml_id serial primary key, eml_cntId int, eml_entity text, eml_type text, eml_email text, eml_ccEmail text, eml_website text,
    eml_facility text, eml_contactPerson text, eml_designation text, eml_department text, eml_relationship text, eml_isDefault text, eml_status text,
    eml_format text, eml_frequency text, eml_remarks text);
create table tbl_master_country (cou_id serial primary key, cou_country text);
create table tbl_master_state (id serial primary key, state text, countryId int);
create table tbl_master_city (city_id serial primary key, city_name text, state_id int);
insert into tbl_master_country (cou_country) values ('India'), ('United States');
insert into tbl_master_state (state, countryId) values ('Maharashtra', 1), ('Gujarat', 1), ('New York', 2);
insert into tbl_master_city (city_name, state_id) values ('Mumbai', 1), ('Pune', 1), ('Ahmedabad', 2), ('New York City', 3);

-- Investments
create table tbl_master_assetClass (ac_id serial primary key, ac_name text);
insert into tbl_master_assetClass (ac_name) values ('Equity'), ('Debt'), ('Gold'), ('Real Estate');
create table tbl_master_investment (invt_id serial primary key, invt_name text, invt_principalAssetClass int, invt_description text);

-- NSDL billing: the user's last segment, its company and DP
create table tbl_master_segment (seg_id int primary key, seg_name text);
create table tbl_master_companyExchange (exch_internalId text, exch_compId text, exch_exchId int, exch_segmentId text, exch_membershiptype text, exch_TMCode text);
create table tbl_trans_Lastsegment (ls_userId text, ls_lastSegment int, ls_lastCompany text);
insert into tbl_master_segment values (5, 'NSDL');
insert into tbl_master_companyExchange values ('EXS0000001', 'COR0000001', null, null, 'NSDL', 'IN300001');
insert into tbl_trans_Lastsegment values ('1', 5, 'COR0000001');

-- Working days, ISIN prices, ISIN and client lists, transactions, charges, bills
create table tbl_master_DpCalendar (cal_dp text, cal_dpId text, cal_date date);
create table tbl_trans_DpPrice (dpp_dp text, dpp_isin text, dpp_date date, dpp_price numeric);
create table tbl_master_isin (isin_code text primary key);
create table tbl_master_NsdlClient (nc_dpId text, nc_benAccount text, nc_name text);
create table tbl_trans_NsdlTransaction (nt_id serial primary key, nt_dpId text, nt_benAccount text, nt_isin text, nt_date date);
create table tbl_master_DpCharges (dpc_segmentId text, dpc_perTransaction numeric);
insert into tbl_master_DpCharges values ('EXS0000001', 25);
create table tbl_trans_DpBill (dpb_id serial primary key, dpb_billNumber text, dpb_dp text, dpb_dpId text, dpb_companyId text, dpb_segmentId text,
    dpb_benAccount text, dpb_startDate date, dpb_endDate date, dpb_billDate date, dpb_dueDate date, dpb_financialYear text,
    dpb_transactions int, dpb_amount numeric, dpb_user text);

create function Cdsl_WorkingDays_in_Month(currentDate date, dpId text, dp text) returns table (WorkingDay date) language sql as $$
    select cal_date from tbl_master_DpCalendar
    where cal_dp = dp and cal_dpId = dpId and date_trunc('month', cal_date) = date_trunc('month', currentDate) order by cal_date $$;

create function Cdsl_DpPrice_WorkingDays_in_Month(currentDate date, dp text) returns table (PriceDate date) language sql as $$
    select distinct dpp_date from tbl_trans_DpPrice
    where dpp_dp = dp and date_trunc('month', dpp_date) = date_trunc('month', currentDate) order by dpp_date $$;

-- 1 dates already billed, 111/222 what the lists lack, 3 nothing to bill, else 2: a bill per client account
create function sp_NsdlBill(startDate date, endDate date, BillDate date, companyId text, DpId text, "user" text,
    DPChargeMembers_SegmentID text, param text, DueDate date) returns table (status int, info text) language plpgsql as $$
begin
    return query select distinct 1, to_char(dpb_startDate, 'DD Mon YYYY') || ' - ' || to_char(dpb_endDate, 'DD Mon YYYY') from tbl_trans_DpBill
        where dpb_dp = 'NSDL' and dpb_dpId = DpId and dpb_startDate <= endDate and dpb_endDate >= startDate;
    if found then return; end if;
    return query select distinct 111, nt_isin from tbl_trans_NsdlTransaction
        where nt_dpId = DpId and nt_date between startDate and endDate and nt_isin not in (select isin_code from tbl_master_isin);
    if found then return; end if;
    return query select distinct 222, nt_benAccount from tbl_trans_NsdlTransaction t
        where nt_dpId = DpId and nt_date between startDate and endDate
        and not exists (select 1 from tbl_master_NsdlClient c where c.nc_dpId = t.nt_dpId and c.nc_benAccount = t.nt_benAccount);
    if found then return; end if;
    insert into tbl_trans_DpBill (dpb_billNumber, dpb_dp, dpb_dpId, dpb_companyId, dpb_segmentId, dpb_benAccount, dpb_startDate, dpb_endDate,
        dpb_billDate, dpb_dueDate, dpb_financialYear, dpb_transactions, dpb_user)
    select 'NSDL/' || to_char(startDate, 'YYYYMM') || '/' || lpad((row_number() over (order by case when param = 'Name' then max(c.nc_name) else t.nt_benAccount end))::text, 4, '0'),
        'NSDL', DpId, companyId, DPChargeMembers_SegmentID, t.nt_benAccount, startDate, endDate, BillDate, DueDate,
        case when extract(month from startDate) >= 4 then to_char(startDate, 'YYYY') || '-' || (extract(year from startDate) + 1)
             else (extract(year from startDate) - 1) || '-' || to_char(startDate, 'YYYY') end,
        count(*), "user"
    from tbl_trans_NsdlTransaction t join tbl_master_NsdlClient c on c.nc_dpId = t.nt_dpId and c.nc_benAccount = t.nt_benAccount
    where t.nt_dpId = DpId and t.nt_date between startDate and endDate
    group by t.nt_benAccount;
    if found then return query select 2, '2'; else return query select 3, '3'; end if;
end $$;

-- 10 deleted, or 20 with the dates when there was no bill to delete
create function sp_NsdlBill_Delete(startdate date, enddate date, dp text, financialYear text) returns table (status int, info text) language plpgsql as $$
begin
    delete from tbl_trans_DpBill where dpb_dp = dp and dpb_startDate >= startdate and dpb_endDate <= enddate and dpb_financialYear = financialYear;
    if found then
        return query select 10, '';
    else
        return query select 20, to_char(startdate, 'DD Mon YYYY') || ' - ' || to_char(enddate, 'DD Mon YYYY');
    end if;
end $$;

-- Demat transactions, clients with their internal ids, and the clients' DP accounts
create table tbl_master_contact (cnt_id serial primary key, cnt_internalId text unique, cnt_firstName text);
create table tbl_master_contactDPDetails (dpd_id serial primary key, dpd_cntId text, dpd_dpId text, dpd_clientId text, dpd_user text);
create table Trans_DematTransactions (dt_id serial primary key, dt_dpId text, dt_clientId text, dt_isin text, dt_settNumType text, dt_qty numeric,
    dt_customerId text, dt_user text);

create function sp_Show_Individual_DematCustomer(transaction_id int) returns table (id int, cnt_internalid text, Name text) language sql as $$
    select c.cnt_id, c.cnt_internalId, c.cnt_firstName from Trans_DematTransactions t
    join tbl_master_contactDPDetails d on d.dpd_dpId = t.dt_dpId and d.dpd_clientId = t.dt_clientId
    join tbl_master_contact c on c.cnt_internalId = d.dpd_cntId
    where t.dt_id = transaction_id order by c.cnt_firstName $$;

-- internalid_newqty "id,qty~id,qty~": the first client keeps the transaction, each other gets a copy
create function sp_Update_DematCustomer(userid text, transaction_id int, internalid_newqty text) returns table (affected int) language plpgsql as $$
declare
    pair text;
    n int := 0;
begin
    foreach pair in array string_to_array(trim(trailing '~' from internalid_newqty), '~') loop
        if n = 0 then
            update Trans_DematTransactions set dt_customerId = split_part(pair, ',', 1), dt_qty = split_part(pair, ',', 2)::numeric, dt_user = userid
            where dt_id = transaction_id;
        else
            insert into Trans_DematTransactions (dt_dpId, dt_clientId, dt_isin, dt_settNumType, dt_qty, dt_customerId, dt_user)
            select dt_dpId, dt_clientId, dt_isin, dt_settNumType, split_part(pair, ',', 2)::numeric, split_part(pair, ',', 1), userid
            from Trans_DematTransactions where dt_id = transaction_id;
        end if;
        n := n + 1;
    end loop;
    return query select n;
end $$;

create function sp_Insert_DematCustomer(userid text, internalid text, dpid text, clientid text, transaction_id int) returns table (affected int) language plpgsql as $$
begin
    if not exists (select 1 from tbl_master_contact where cnt_internalId = internalid) then
        raise exception 'No client has the internal id %', internalid;
    end if;
    if not exists (select 1 from tbl_master_contactDPDetails where dpd_cntId = internalid and dpd_dpId = dpid and dpd_clientId = clientid) then
        insert into tbl_master_contactDPDetails (dpd_cntId, dpd_dpId, dpd_clientId, dpd_user) values (internalid, dpid, clientid, userid);
    end if;
    update Trans_DematTransactions set dt_customerId = internalid, dt_user = userid where dt_id = transaction_id;
    get diagnostics affected = row_count;
    return next;
end $$;
