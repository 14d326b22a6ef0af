-- Lookup data of the deduction correction site, loaded by db/setup.sh after schema.sql.
-- No branch, statement or deduction rows: those belong to each branch (and to the tests).

-- Tax sections per form (1 = 24Q, 2 = 26Q, 3 = 27Q). A section of two forms keeps one section_id.
-- The section list of the page drops some of them by financial year and quarter (LoadSections):
--   ids 23, 24 (194I(a), 194I(b)) and 25 (194LC) up to FY 2012; id 15 (194I, one code for all rent) after FY 2012;
--   4DA and 4BA (26Q), 4BA (27Q) in quarters 1-2 up to FY 2014; 9IA in 27Q before FY 2013;
--   92D and LBB (26Q), LBB (27Q) up to FY 2014; 4IC (26Q) before FY 2017.
INSERT INTO tax_section (form_id, section_id, section_name, tax_name, short_desc, description) VALUES
    -- 24Q: salary
    (1,  1, '192',     '92A', '', 'Payment to Govt. employees other than Union Govt. employees'),
    (1,  2, '192',     '92B', '', 'Payment to employees other than Govt. employees'),
    (1,  3, '192',     '92C', '', 'Payment to Union Govt. employees'),
    -- 26Q: payments to residents other than salary
    (2,  4, '193',     '193', '', 'Interest on securities'),
    (2,  5, '194',     '194', '', 'Dividends'),
    (2,  6, '194A',    '94A', '', 'Interest other than interest on securities'),
    (2,  7, '194B',    '94B', '', 'Winnings from lottery or crossword puzzle'),
    (2,  8, '194BB',   '4BB', '', 'Winnings from horse race'),
    (2,  9, '194C',    '94C', '', 'Payment of contractors and sub-contractors'),
    (2, 10, '194D',    '94D', '', 'Insurance commission'),
    (2, 12, '194EE',   '4EE', '', 'Payments in respect of deposits under National Savings Scheme'),
    (2, 13, '194F',    '94F', '', 'Payments on account of repurchase of units by Mutual Fund or UTI'),
    (2, 14, '194G',    '94G', '', 'Commission, prize etc. on sale of lottery tickets'),
    (2, 15, '194I',    '94I', '', 'Rent'),
    (2, 16, '194J',    '94J', '', 'Fees for professional or technical services'),
    (2, 17, '194H',    '94H', '', 'Commission or brokerage'),
    (2, 18, '194LA',   '94L', '', 'Payment of compensation on acquisition of certain immovable property'),
    (2, 23, '194I(a)', '4IA', '', 'Rent on hiring of plant and machinery'),
    (2, 24, '194I(b)', '4IB', '', 'Rent on land, building or furniture'),
    (2, 28, '194IA',   '9IA', '', 'Payment on transfer of certain immovable property other than agricultural land'),
    (2, 29, '194DA',   '4DA', '', 'Payment in respect of life insurance policy'),
    (2, 30, '194LBA',  '4BA', '', 'Certain income from units of a business trust'),
    (2, 31, '192A',    '92D', '', 'Payment of accumulated balance due to an employee'),
    (2, 32, '194LBB',  'LBB', '', 'Income in respect of units of investment fund'),
    (2, 34, '194IC',   '4IC', '', 'Payment under specified agreement'),
    (2, 35, '194N',    '94N', '', 'Payment of certain amounts in cash'),
    (2, 36, '194LBC',  'LBC', '', 'Income in respect of investment in securitization trust'),
    -- 27Q: payments to non-residents other than salary
    (3,  7, '194B',    '94B', '', 'Winnings from lottery or crossword puzzle'),
    (3,  8, '194BB',   '4BB', '', 'Winnings from horse race'),
    (3, 11, '194E',    '94E', '', 'Payments to non-resident sportsmen or sports associations'),
    (3, 14, '194G',    '94G', '', 'Commission, prize etc. on sale of lottery tickets'),
    (3, 19, '195',     '195', '', 'Other sums payable to a non-resident'),
    (3, 20, '196A',    '96A', '', 'Income in respect of units of non-residents'),
    (3, 21, '196B',    '96B', '', 'Payments in respect of units to an offshore fund'),
    (3, 22, '196C',    '96C', '', 'Income from foreign currency bonds or GDR of an Indian company'),
    (3, 25, '194LC',   '4LC', '', 'Income by way of interest from an Indian company on foreign currency borrowing'),
    (3, 26, '194LB',   '4LB', '', 'Income by way of interest from infrastructure debt fund'),
    (3, 27, '196D',    '96D', '', 'Income of foreign institutional investors from securities'),
    (3, 28, '194IA',   '9IA', '', 'Payment on transfer of certain immovable property other than agricultural land'),
    (3, 30, '194LBA',  '4BA', '', 'Certain income from units of a business trust'),
    (3, 32, '194LBB',  'LBB', '', 'Income in respect of units of investment fund'),
    (3, 33, '194LD',   '4LD', '', 'Interest on certain bonds and Govt. securities'),
    (3, 35, '194N',    '94N', '', 'Payment of certain amounts in cash'),
    (3, 36, '194LBC',  'LBC', '', 'Income in respect of investment in securitization trust');

-- Countries of residence of non-resident deductees (27Q).
INSERT INTO country (country_code, country_name) VALUES
    (1,   'United States of America'),
    (44,  'United Kingdom'),
    (49,  'Germany'),
    (61,  'Australia'),
    (65,  'Singapore'),
    (81,  'Japan'),
    (971, 'United Arab Emirates'),
    (9999, 'Others');

-- Natures of remittance (27Q).
INSERT INTO remittance (remittance_id, particulars) VALUES
    (16, 'Dividend'),
    (21, 'Fees for technical services / fees for included services'),
    (27, 'Interest payment'),
    (28, 'Investment income'),
    (31, 'Long term capital gains'),
    (49, 'Royalty'),
    (52, 'Short term capital gains'),
    (99, 'Other income');

INSERT INTO default_settings (settings_id, round_off, allow_92a_92b) VALUES (1, 0, true);
